/*
 * Carries one analytics event's category, action, label and value as strings, plus an active
 * screen name that the constructor sets to empty and that, as a public field, can be assigned
 * afterwards.
 */
using UnityEngine;
using FyberPlugin;


namespace Anal
{
    public struct EventData
    {
        public string eventCategory;
        public string eventAction;
        public string eventLabel;
        public string eventValue;
        public string eventActiveScreen;

        public EventData(string in_eventCategory, string in_eventAction, string in_eventLabel, string in_eventValue)
        {
            this.eventCategory = in_eventCategory;
            this.eventAction = in_eventAction;
            this.eventLabel = in_eventLabel;
            this.eventValue = in_eventValue;
            eventActiveScreen = string.Empty;
        }
    }
}
