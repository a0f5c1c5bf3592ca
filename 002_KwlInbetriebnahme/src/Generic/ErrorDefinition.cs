/*
 * Serializable record that pairs an error id and sub-id with its display text and whether the
 * error can be confirmed.
 */
using System;

namespace KwlInbetriebnahme.Generic
{
    [Serializable]
    public class ErrorDefinition
    {
        public byte ErrorId { get; set; }
        public byte ErrorSubId { get; set; }
        public string ErrorText { get; set; }
        public bool IsConfirmable { get; set; }
    }
}
