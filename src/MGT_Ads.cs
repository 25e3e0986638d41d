/*
 * Declares the ad kinds, screen locations and ad sources, two event-argument classes with matching
 * delegates for the AdToDisplay and CanDispose events, and the fields for one ad object's state.
 * Of the class's own members, only the constructor has a body, and it stores the two identifiers
 * it is given. After construction, Ads, the timers, rand, the DataTable and the web-service proxy
 * are still null, and _AdID is -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Timers;
using System.Threading;

namespace EvveNix
{
    class MGT_Ads
    {
        #region Enumerations

        public delegate void CanBeDisposed(object o, CanBeDisposedEventArgs e);
        public delegate void AdToDisplayDelegate(object o, AdToDisplayDelegateEventArgs e);

        /// <summary>
        /// Carries the single flag passed to its constructor to handlers of the CanDispose event.
        /// </summary>
        public class CanBeDisposedEventArgs : EventArgs
        {
            public bool CanDispose;
            public CanBeDisposedEventArgs(bool Disposable)
            {
                CanDispose = Disposable;
            }
        }
        /// <summary>
        /// Carries the ad source chosen for display to handlers of the AdToDisplay event.
        /// </summary>
        public class AdToDisplayDelegateEventArgs : EventArgs
        {
            public CurrentAdType AdToDisplay;
            public AdToDisplayDelegateEventArgs(CurrentAdType AdToDisplay)
            {
                this.AdToDisplay = AdToDisplay;
            }
        }
        
        public enum AdType
        {
            TableCellView = 0,
            FullScreen = 1,
            MapView = 2
        }

        public enum Location
        {
            Top = 0,
            Center = 1,
            Bottom = 2
        }

        /// <summary>
        /// Numbered ad sources, the type of both AdToDisplayDelegateEventArgs.AdToDisplay and
        /// CurrentAdDisplaying.
        /// </summary>
        public enum CurrentAdType
        {
            MGTAd = 0,
            AdMob = 1,
            iAd = 2
        }

        #endregion

        #region Implementation

        public event AdToDisplayDelegate AdToDisplay;
        public event CanBeDisposed CanDispose;

        private int _AdID = -1;
        private AdType _adType;
        private string _TrexMainGUID;
        private string _TrexTypeCode;
        private MGT_Ads.Location _Location;
        private Dictionary<int, int> Ads;
        /// <summary>
        /// Created with each instance, unlike the other reference fields, which start null.
        /// </summary>
        private DataSet dsTmp = new DataSet("EvveNix");
        private System.Timers.Timer timer;
        private float xLoc;
        private float yLoc;
        private float width;
        private float height;
        private Int64 AdClsID;
        private string URLLink;
        private int ImpressionMax;
        private bool IsClicked;
        private int iAdsWeighting = 5;
        private int MGTWeighting = 10;
        private int adMobWeighting = 2;
        private DataTable dtTmp;
        private Random rand;
        private System.Timers.Timer timerAnimation;
        private System.Timers.Timer timerInit;
        private System.Timers.Timer timerWhichAdToDisplay;
        private System.Timers.Timer timerAdTimedOut;
        private wsEvveNix.EvveNix _MGTws;
        private string iAd;
        private int iAdsCnt = 0;
        private int MGTCnt = 0;
        private int adMobCnt = 0;
        public CurrentAdType CurrentAdDisplaying;

        /// <summary>
        /// Stores the two strings as given, without checking them for null or empty.
        /// </summary>
        public MGT_Ads(string TrexMainGUID, string TrexTypeCode)
        {
            _TrexMainGUID = TrexMainGUID;
            _TrexTypeCode = TrexTypeCode;
        }

        #endregion
    }
}
