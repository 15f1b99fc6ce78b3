namespace ChartboostSDK
{
    /// <summary>
    /// Numbers after Internal follow in order. ImpressionAlreadyVisible is pinned at 8, which
    /// leaves 7 unused.
    /// </summary>
    public enum CBImpressionError
    {
        /// &lt;summary&gt;
        /// Unknown internal error
        /// &lt;/summary&gt;
        Internal = 0,

        /// &lt;summary&gt;
        /// The internet connection is unavailable
        /// &lt;/summary&gt;
        InternetUnavailable,

        /// &lt;summary&gt;
        /// Too many connections have been created
        /// &lt;/summary&gt;
        TooManyConnections,

        /// &lt;summary&gt;
        /// The interstitial was called while the device was not in portrait orientation
        /// &lt;/summary&gt;
        WrongOrientation,

        /// &lt;summary&gt;
        /// Interstitial are not enabled during the first session
        /// &lt;/summary&gt;
        FirstSessionInterstitialsDisabled,

        /// &lt;summary&gt;
        /// Network failure
        /// &lt;/summary&gt;
        NetworkFailure,

        /// &lt;summary&gt;
        /// No ad to show
        /// &lt;/summary&gt;
        NoAdFound,

        /// &lt;summary&gt;
        /// Tried to present an ad while one is already being shown
        /// &lt;/summary&gt;
        ImpressionAlreadyVisible = 8,

        /// &lt;summary&gt;
        /// No host activity
        /// &lt;/summary&gt;
        NoHostActivity,

        /// &lt;summary&gt;
        /// User clicked on the close button
        /// &lt;/summary&gt;
        UserCancellation,

        /// &lt;summary&gt;
        /// Invalid impression location
        /// &lt;/summary&gt;
        InvalidLocation,

        /// &lt;summary&gt;
        /// No video to show
        /// &lt;/summary&gt;
        VideoUnAvailable,

        /// &lt;summary&gt;
        /// Missing video asset ID
        /// &lt;/summary&gt;
        VideoIdMissing,

        /// &lt;summary&gt;
        /// Error playing the video
        /// &lt;/summary&gt;
        ErrorPlayingVideo,

        /// &lt;summary&gt;
        /// Invalid response from the server
        /// &lt;/summary&gt;
        InvalidResponse,

        /// &lt;summary&gt;
        /// Assets download failure
        /// &lt;/summary&gt;
        AssetsDownloadFailure,

        /// <summary>
        /// Error trying to create the video or webview.
        /// Deapreciated in Chartboost iOS SDK v4.1.9, the close callback are called instead.
        /// </summary>
        ErrorCreatingView,
        
        /// <summary>
        /// Error displaying the video or webview.
        /// Deapreciated in Chartboost Android SDK v4.0.5. The close callback are called instead.
        /// </summary>
        ErrorDisplayingView
    }
}
