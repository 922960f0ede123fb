/*
 * Holds the editable settings of one launcher canvas element as a flat bag of properties: position
 * and size, look, text, progress-bar parts, ranking and server options, and an action. Every
 * setter goes through SetProperty, which updates the backing field and raises PropertyChanged only
 * when the value really changes. Most fields are kept when the object is serialized, while the
 * event and the four live server and castle values at the end are excluded. Defaults come from
 * field initializers, so a freshly constructed element is ready to place without further setup.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MuLauncher.Models
{
    [Serializable]
    public class ElementModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Keeps the event's backing delegate out of serialization, so subscribers attached to this
        /// element are never written along with it.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call reads the delegate once and does nothing when no one is
        /// subscribed. CallerMemberName supplies the caller's name when no argument is passed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Shared by every setter: the X setter passes ref _x, and CallerMemberName fills in "X".
        /// The return value tells the caller whether anything changed.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            // object.Equals accepts nulls on either side, so clearing a string that is already
            // null is a no-op. Setting X from 50 to 50 returns false and raises no event.
            if (object.Equals(backingStore, value)) return false;
            // The field is assigned before the notification, so handlers that read the property
            // see the new value.
            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// GUID format "N" gives 32 hex digits with no hyphens, and Substring keeps the first 8.
        /// Each new element gets its own id from its initializer, and the setter can overwrite it.
        /// </summary>
        private string _id = Guid.NewGuid().ToString("N").Substring(0, 8);
        public string Id { get => _id; set => SetProperty(ref _id, value); }

        private string _elementType;
        public string ElementType { get => _elementType; set => SetProperty(ref _elementType, value); }

        /// <summary>
        /// The canvas geometry starts at 50,50 with a size of 100 by 50 and full opacity. None of
        /// these values is range-checked here.
        /// </summary>
        private double _x = 50; public double X { get => _x; set => SetProperty(ref _x, value); }
        private double _y = 50; public double Y { get => _y; set => SetProperty(ref _y, value); }
        private double _width = 100; public double Width { get => _width; set => SetProperty(ref _width, value); }
        private double _height = 50; public double Height { get => _height; set => SetProperty(ref _height, value); }
        private double _opacity = 1.0; public double Opacity { get => _opacity; set => SetProperty(ref _opacity, value); }
        private int _zIndex = 1; public int ZIndex { get => _zIndex; set => SetProperty(ref _zIndex, value); }

        /// <summary>
        /// Held as a plain int with no validation, so any number is accepted.
        /// </summary>
        private int _designMode = 0; public int DesignMode { get => _designMode; set => SetProperty(ref _designMode, value); }
        private int _cornerRadius = 0; public int CornerRadius { get => _cornerRadius; set => SetProperty(ref _cornerRadius, value); }
        private string _imageNormal; public string ImageNormal { get => _imageNormal; set => SetProperty(ref _imageNormal, value); }
        private string _imageHover; public string ImageHover { get => _imageHover; set => SetProperty(ref _imageHover, value); }
        private string _videoPath; public string VideoPath { get => _videoPath; set => SetProperty(ref _videoPath, value); }
        /// <summary>
        /// Colors are stored as hex strings like "#333333" and are not parsed or checked in this
        /// class.
        /// </summary>
        private string _backgroundColor = "#333333"; public string BackgroundColor { get => _backgroundColor; set => SetProperty(ref _backgroundColor, value); }
        private string _hoverColor = "#555555"; public string HoverColor { get => _hoverColor; set => SetProperty(ref _hoverColor, value); }

        private string _textContent = "Texto"; public string TextContent { get => _textContent; set => SetProperty(ref _textContent, value); }
        private string _fontFamily = "Arial"; public string FontFamily { get => _fontFamily; set => SetProperty(ref _fontFamily, value); }
        private int _fontSize = 14; public int FontSize { get => _fontSize; set => SetProperty(ref _fontSize, value); }
        private string _fontColor = "#FFFFFF"; public string FontColor { get => _fontColor; set => SetProperty(ref _fontColor, value); }
        private bool _isBold; public bool IsBold { get => _isBold; set => SetProperty(ref _isBold, value); }
        private bool _hasDropShadow; public bool HasDropShadow { get => _hasDropShadow; set => SetProperty(ref _hasDropShadow, value); }
        private string _shadowColor = "#000000"; public string ShadowColor { get => _shadowColor; set => SetProperty(ref _shadowColor, value); }

        private string _progressTrackColor = "#222222"; public string ProgressTrackColor { get => _progressTrackColor; set => SetProperty(ref _progressTrackColor, value); }
        private string _progressFillColor = "#007ACC"; public string ProgressFillColor { get => _progressFillColor; set => SetProperty(ref _progressFillColor, value); }

        /// <summary>
        /// Image paths default to null, unlike the color strings that sit next to them.
        /// </summary>
        private string _progressTrackImage; public string ProgressTrackImage { get => _progressTrackImage; set => SetProperty(ref _progressTrackImage, value); }
        private string _progressFillImage; public string ProgressFillImage { get => _progressFillImage; set => SetProperty(ref _progressFillImage, value); }

        /// <summary>
        /// Track and fill each carry their own independent rectangle. The fill starts at half the
        /// track's width (50 against 100), and nothing here keeps the fill within the track.
        /// </summary>
        private double _progressTrackX = 0; public double ProgressTrackX { get => _progressTrackX; set => SetProperty(ref _progressTrackX, value); }
        private double _progressTrackY = 0; public double ProgressTrackY { get => _progressTrackY; set => SetProperty(ref _progressTrackY, value); }
        private double _progressTrackWidth = 100; public double ProgressTrackWidth { get => _progressTrackWidth; set => SetProperty(ref _progressTrackWidth, value); }
        private double _progressTrackHeight = 10; public double ProgressTrackHeight { get => _progressTrackHeight; set => SetProperty(ref _progressTrackHeight, value); }

        private double _progressFillX = 0; public double ProgressFillX { get => _progressFillX; set => SetProperty(ref _progressFillX, value); }
        private double _progressFillY = 0; public double ProgressFillY { get => _progressFillY; set => SetProperty(ref _progressFillY, value); }
        private double _progressFillWidth = 50; public double ProgressFillWidth { get => _progressFillWidth; set => SetProperty(ref _progressFillWidth, value); }
        private double _progressFillHeight = 10; public double ProgressFillHeight { get => _progressFillHeight; set => SetProperty(ref _progressFillHeight, value); }

        /// <summary>
        /// A separate text rectangle, defaulting to 150 by 30 at 0,0.
        /// </summary>
        private double _widgetTextX = 0; public double WidgetTextX { get => _widgetTextX; set => SetProperty(ref _widgetTextX, value); }
        private double _widgetTextY = 0; public double WidgetTextY { get => _widgetTextY; set => SetProperty(ref _widgetTextY, value); }
        private double _widgetTextWidth = 150; public double WidgetTextWidth { get => _widgetTextWidth; set => SetProperty(ref _widgetTextWidth, value); }
        private double _widgetTextHeight = 30; public double WidgetTextHeight { get => _widgetTextHeight; set => SetProperty(ref _widgetTextHeight, value); }

        /// <summary>
        /// Starts as an empty string rather than null, like the other endpoint, id and parameter
        /// strings below.
        /// </summary>
        private string _apiEndpointUrl = ""; public string ApiEndpointUrl { get => _apiEndpointUrl; set => SetProperty(ref _apiEndpointUrl, value); }
        private int _rankingCount = 5; public int RankingCount { get => _rankingCount; set => SetProperty(ref _rankingCount, value); }
        private bool _showClassLogo = true; public bool ShowClassLogo { get => _showClassLogo; set => SetProperty(ref _showClassLogo, value); }
        private bool _showScore; public bool ShowScore { get => _showScore; set => SetProperty(ref _showScore, value); }
        private string _rankingBackgroundImage; public string RankingBackgroundImage { get => _rankingBackgroundImage; set => SetProperty(ref _rankingBackgroundImage, value); }

        private string _discordServerId = ""; public string DiscordServerId { get => _discordServerId; set => SetProperty(ref _discordServerId, value); }

        /// <summary>
        /// ActionType and ActionParam are stored as free strings, and nothing in this class checks
        /// that they match each other.
        /// </summary>
        private string _actionType = "NONE"; public string ActionType { get => _actionType; set => SetProperty(ref _actionType, value); }
        private string _actionParam = ""; public string ActionParam { get => _actionParam; set => SetProperty(ref _actionParam, value); }

        private string _apiBindingTag = ""; public string ApiBindingTag { get => _apiBindingTag; set => SetProperty(ref _apiBindingTag, value); }

        /// <summary>
        /// Marked NonSerialized, so these live values are not saved. With formatter-based
        /// deserialization, which does not run constructors or field initializers, they come back
        /// as false and null, not true and "0".
        /// </summary>
        [NonSerialized] private bool _serverIsOnline = true; public bool ServerIsOnline { get => _serverIsOnline; set => SetProperty(ref _serverIsOnline, value); }
        [NonSerialized] private string _serverPlayerCount = "0"; public string ServerPlayerCount { get => _serverPlayerCount; set => SetProperty(ref _serverPlayerCount, value); }

        /// <summary>
        /// These two are also excluded from serialization, so their initial strings exist only on
        /// objects that were constructed, not on ones that were deserialized.
        /// </summary>
        [NonSerialized] private string _castleOwner = "Sin Dueño"; public string CastleOwner { get => _castleOwner; set => SetProperty(ref _castleOwner, value); }
        [NonSerialized] private string _castleDate = "00/00/0000"; public string CastleDate { get => _castleDate; set => SetProperty(ref _castleDate, value); }
    }
}
