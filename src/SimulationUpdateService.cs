/*
 * Adds nothing to UpdateService; its Update runs only when some caller invokes it.
 */
using UnityEngine;

public class SimulationUpdateService : UpdateService
{
}
