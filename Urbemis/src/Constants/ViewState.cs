namespace Urbemis.Constants
{
    /// <summary>
    /// Indicates how a view should be displayed
    /// </summary>
    public enum ViewState
    {
        /// <summary>
        /// The view is displayed in inactive state
        /// </summary>
        ShowOnly,
        /// <summary>
        /// The view is only activated but not shown
        /// </summary>
        ActivateOnly,
        /// <summary>
        /// The view is displayed and activated
        /// </summary>
        ShowAndActivate,
        /// <summary>
        /// Shows an embedded view, i.e. the arguments include a valid
        /// parent view
        /// </summary>
        EmbeddedView,
        /// <summary>
        /// Shows an information view
        /// </summary>
        InformationView,
        /// <summary>
        /// Shows a recent project file view
        /// </summary>
        RecentFile,
        /// <summary>
        /// Shows a modal view
        /// </summary>
        ModalView,
        /// <summary>
        /// Hides and deactivates a view
        /// </summary>
        Hide
    }
}
