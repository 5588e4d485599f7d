/*
 * An empty component type; it holds no state and runs no code.
 */
using UnityEngine;

public class CheatElement : MonoBehaviour {}
