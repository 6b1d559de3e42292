/*
 * Collects validation messages keyed by property name. A notification with no messages counts as
 * valid, and its messages can be read all at once, filtered by property, or joined into one
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALVILIO.Common.Validation
{
    public class Notification
    {
        private readonly List<NotificationMessage> messages;

        public Notification()
        {
            messages = new List<NotificationMessage>();
        }

        public bool IsValid
        {
            get { return messages.Count == 0; }
        }

        /// <summary>
        /// Returns the internal list itself, so a caller holding it also sees messages added later.
        /// </summary>
        public IEnumerable<NotificationMessage> GetAllMessages()
        {
            return messages;
        }

        /// <summary>
        /// Property names are matched with ordinal, case-sensitive equality. An unknown name yields
        /// an empty array.
        /// </summary>
        public string[] GetMessagesForProperty(string propertyName)
        {
            return messages
                .Where(m => m.PropertyName == propertyName)
                .Select(m => m.MessageText)
                .ToArray();
        }

        /// <summary>
        /// Joins with Environment.NewLine. With no matching messages the result is an empty string.
        /// </summary>
        public string JoinMessagesForProperty(string propertyName)
        {
            return JoinMessagesForProperty(propertyName, Environment.NewLine);
        }

        public string JoinMessagesForProperty(string propertyName, string separator)
        {
            return string.Join(separator, GetMessagesForProperty(propertyName));
        }

        /// <summary>
        /// Duplicates are kept. Each call adds one entry, which makes IsValid false from then on.
        /// </summary>
        public void AddMessage(string propertyName, string messageText)
        {
            messages.Add(new NotificationMessage(propertyName, messageText));
        }
    }

    /// <summary>
    /// Immutable pair of a property name and a message text. The constructor's DBC checks require
    /// both to be non-null.
    /// </summary>
    public class NotificationMessage
    {
        private readonly string messageText;
        private readonly string propertyName;

        public NotificationMessage(string propertyName, string messageText)
        {
            DBC.Check.Require(propertyName != null, "propertyName debe ser != null");
            DBC.Check.Require(messageText != null, "messageText debe ser != null");

            this.propertyName = propertyName;
            this.messageText = messageText;
        }

        public string PropertyName
        {
            get { return propertyName; }
        }

        public string MessageText
        {
            get { return messageText; }
        }
    }
}
