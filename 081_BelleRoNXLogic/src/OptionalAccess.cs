namespace BelleRo.NX.Logic
{
    #region Using Directives

    using System;
    using System.Diagnostics.CodeAnalysis;

    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Parameters.Windows;

    #endregion

    /// <summary>
    /// Represents the optional access parameter suite.
    /// This suite is used by the global configuration paramter suite.
    /// </summary>
    [Scriptable]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class OptionalAccess : ParameterSuite
    {
        /// <summary>
        /// The hide hardware setup tab name.
        /// </summary>
        private const string HideHardwareSetupTabId = "HideHardwareSetupTab";

        /// <summary>
        /// The show hardware setup tab name.
        /// </summary>
        private const string ShowHardwareSetupTabId = "ShowHardwareSetupTab";

        /// <summary>
        /// Gets the hide hardware setup tab.
        /// </summary>
        /// <value>
        /// The hide hardware setup tab.
        /// </value>
        public CommandParameter HideHardwareSetupTab { get; private set; }

        /// <summary>
        /// Gets the show hardware setup tab.
        /// </summary>
        /// <value>
        /// The show hardware setup tab.
        /// </value>
        public CommandParameter ShowHardwareSetupTab { get; private set; }

        /// <summary>
        /// Gets LockFavorites.
        /// </summary>
        public CommandParameter LockFavorites { get; private set; }

        /// <summary>
        /// Gets UnlockFavorites.
        /// </summary>
        public CommandParameter UnlockFavorites { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionalAccess"/> class.
        /// </summary>
        public OptionalAccess()
            : base("OptionalAccess", UserStrings.OptionalAccessConfigurationTitle)
        {
            // Hiding and showing are two separate commands rather than one toggle, because each
            // takes its own authorization path.
            this.HideHardwareSetupTab = CommandParameter.Create(this, HideHardwareSetupTabId, UserStrings.HideHardwareSetupTabDisplayName, UserStrings.HideHardwareSetupTabDescription, this._HideHardwareSetupTab);
            this.ShowHardwareSetupTab = CommandParameter.Create(this, ShowHardwareSetupTabId, UserStrings.ShowHardwareSetupTabDisplayName, UserStrings.ShowHardwareSetupTabDescription, this._ShowHardwareSetupTab);

            // With no hardware attached, both hardware tab commands stay registered but are hidden
            // from the user.
            if (ApplicationLogic.IsOffline)
            {
                this.HideHardwareSetupTab.SetIsVisible(false);
                this.ShowHardwareSetupTab.SetIsVisible(false);
            }

            // The favourites commands are never hidden, even offline, and they change the lock
            // setting directly with no authorization step.
            this.LockFavorites = CommandParameter.Create(this, "LockFavorites", UserStrings.LockFavoritesDisplayName, UserStrings.LockFavoritesDescription, this._LockFavorites);
            this.UnlockFavorites = CommandParameter.Create(this, "UnlockFavorites", UserStrings.UnLockFavoritesDisplayName, UserStrings.UnLockFavoritesDescription, this._UnlockFavorites);
        }

        /// <summary>
        /// Unlocks the favorites.
        /// </summary>
        /// <param name="obj">The call back object.</param>
        private void _UnlockFavorites(object obj)
        {
            ApplicationLogic.Ui.Settings.IsFavoritesLocked.SetValue(false);
        }

        /// <summary>
        /// Locks the favorites.
        /// </summary>
        /// <param name="obj">The call back object.</param>
        private void _LockFavorites(object obj)
        {
            ApplicationLogic.Ui.Settings.IsFavoritesLocked.SetValue(true);
        }

        /// <summary>
        /// Occurs when [authorization required event].
        /// </summary>
        public event EventHandler<AuthorizationRequiredEventArgs> AuthorizationRequiredEvent;

        /// <summary>
        /// Hides the hardware setup tab.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void _HideHardwareSetupTab(object obj)
        {
            // Hiding the tab always asks for authorization in lock mode; this class never changes
            // the tab setting itself and relies on a subscriber to do it.
            var args = new AuthorizationRequiredEventArgs(true);
            this._RaiseAuthorizationRequiredEvent(args);
        }

        /// <summary>
        /// Raises the authorization required event.
        /// </summary>
        /// <param name="args">The <see cref="AuthorizationRequiredEventArgs"/> instance containing the event data.</param>
        private void _RaiseAuthorizationRequiredEvent(AuthorizationRequiredEventArgs args)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot cause a null reference.
            var notifyPropertyChanged = this.AuthorizationRequiredEvent;

            // With no subscriber the request is silently dropped, and the hide or show command
            // then has no effect.
            if (notifyPropertyChanged == null)
            {
                return;
            }

            notifyPropertyChanged(this, args);
        }

        /// <summary>
        /// Shows the hardware setup tab.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void _ShowHardwareSetupTab(object obj)
        {
            // If no password is set, showing the tab needs no authorization and the tab is enabled
            // at once.
            if (string.IsNullOrEmpty(ApplicationLogic.Ui.Settings.HardwareSetupTabControlPassword.GetValue()))
            {
                ApplicationLogic.Ui.Settings.IsHardwareSetupTabEnabled.SetValue(true);
                return;
            }

            // When a password is set, the request goes to subscribers with lock mode off, meaning
            // an unlock request.
            var args = new AuthorizationRequiredEventArgs(false);
            this._RaiseAuthorizationRequiredEvent(args);
        }
    }
}
