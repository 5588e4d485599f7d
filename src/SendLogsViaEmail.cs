/*
 * Exposes the text typed into the input field as an email address; input must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendLogsViaEmail : MonoBehaviour
{
    public InputField input;
    public string _email => input.text;
}
