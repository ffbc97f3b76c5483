// Stand-in for Acr.UserDialogs: ConfirmConfig, a yes/no question and what to do with the answer.
using System;

namespace Acr.UserDialogs
{
    /// <summary>
    /// A question with an accepting and a declining button.
    /// </summary>
    public class ConfirmConfig
    {
        /// <summary>
        /// The title, none when null.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The question.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The accepting button's text.
        /// </summary>
        public string OkText { get; set; } = "OK";

        /// <summary>
        /// The declining button's text.
        /// </summary>
        public string CancelText { get; set; } = "Cancel";

        /// <summary>
        /// Gets the answer: true for the accepting button.
        /// </summary>
        public Action<bool> OnAction { get; set; }

        /// <summary>
        /// Names the buttons Yes and No.
        /// </summary>
        public ConfirmConfig UseYesNo()
        {
            OkText = "Yes";
            CancelText = "No";
            return this;
        }
    }
}
