using System;

namespace Nortavex
{
    /// <summary>
    /// Base exception that supports localization.
    /// </summary>
    [Serializable]
    public class LocalizableException : Exception
    {
        /// <summary>
        /// Default title for this exception.
        /// </summary>
        public virtual string Title
        {
            // Subclasses override to supply their own title.
            get { return "Prime"; }
        }

        /// <summary>
        /// Determines wether this is an exclamation (caution) error to the client. (default false)
        /// </summary>
        public virtual bool IsExclamation
        {
            get { return false; }
        }

        /// <summary>
        /// Constructs a new instance of LocalizableException with the specified message format.
        /// The values are supposed to be added afterwards by specifying the key.
        /// </summary>
        /// <param name="key">Translation key or format.</param>
        public LocalizableException(string key)
            : this(key, null)
        {
        }

        /// <summary>
        /// Constructs a new instance of LocalizableException with the specified message format.
        /// The values are supposed to be added afterwards by specifying the key.
        /// </summary>
        /// <param name="key">Resource key.</param>
        /// <param name="format">Default format.</param>
        public LocalizableException(string key, string format)
            : this(new LocalizableMessage(key, format))
        {
        }

        /// <summary>
        /// Constructs a new instance of LocalizableException with the specified message format.
        /// The values are supposed to be added afterwards by specifying the key.
        /// </summary>
        /// <param name="message">Translation message.</param>
        public LocalizableException(LocalizableMessage message)
            : base(message.TranslationKey)
        {
            // The base exception message holds the raw key; Message is overridden below to return
            // the rendered text instead.
            this.LocalizableMessage = message;
        }

        /// <summary>
        /// Translation message for error.
        /// </summary>
        public LocalizableMessage LocalizableMessage { get; private set; }

        public override string Message
        {
            get
            {
                // Only null when a null message was passed to the constructor; that constructor
                // dereferences it first, so in practice this branch is not reached from the public
                // constructors.
                if (LocalizableMessage != null)
                {
                    // Renders with EmptyTranslator, so placeholders are filled but the key is not
                    // translated.
                    return LocalizableMessage.GetDefaultMessage();
                }

                return base.Message;
            }
        }
    }
}
