/*
 * Inspector-editable settings for sending logs: a target URL, an email and a password.
 */
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class LogConfig : MonoBehaviour
    {
        public string UrlToSendLog = "http://logserver.example:5050/put/";
        public string Email = "logs@mail.example";
        public string Passsword = "<PASSWORD>";
    }
}
