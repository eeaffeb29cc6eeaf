namespace BelleRo.NX.Logic
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    /// Contains the event data for the <see cref="OptionalAccess.AuthorizationRequiredEvent"/>
    /// </summary>
    public class AuthorizationRequiredEventArgs : EventArgs
    {
        /// <summary>
        /// Gets a value indicating whether specified module in lock mode.
        /// </summary>
        /// <value> 
        /// <c>true</c> if [module in lock mode]; otherwise, <c>false</c>. 
        /// </value>
        public bool InLockMode { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorizationRequiredEventArgs"/> class.
        /// </summary>
        /// <param name="inLockMode">
        /// if set to <c>true</c> then in lock mode.
        /// </param>
        public AuthorizationRequiredEventArgs(bool inLockMode)
        {
            // This is set only by the constructor, so a handler cannot change the mode it was
            // given.
            InLockMode = inLockMode;
        }
    }
}
