// Stand-in for Android: Android.Gms.Maps (a map that keeps its markers, camera and type).
using System;
using System.Collections.Generic;
using Android.Gms.Maps.Model;
using Android.Runtime;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapFragment : Android.App.Fragment
    {
        internal readonly GoogleMap Map = new GoogleMap();

        /// <summary>The map is handed over on the UI loop, after the caller returns.</summary>
        public void GetMapAsync(IOnMapReadyCallback callback) => UiLoop.Post(() => callback.OnMapReady(Map));
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal LatLng Target;
        internal LatLngBounds Bounds;
        internal float Zoom;
    }

    public sealed class CameraUpdateFactory : Java.Lang.Object
    {
        private CameraUpdateFactory() { }

        /// <summary>
        /// The width, height and padding arguments are ignored, so the camera keeps only the bounds
        /// and their centre. Android fits the bounds into that many pixels with that padding.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int width, int height, int padding) =>
            new CameraUpdate { Bounds = bounds, Target = bounds?.Center };

        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate { Target = latLng, Zoom = zoom };
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNone = 0, MapTypeNormal = 1, MapTypeSatellite = 2, MapTypeTerrain = 3, MapTypeHybrid = 4;

        internal GoogleMap() { }
        internal readonly List<Marker> Markers = new List<Marker>();
        internal CameraUpdate Camera;

        public int MapType { get; set; } = MapTypeNormal;
        public bool MyLocationEnabled { get; set; }
        public bool TrafficEnabled { get; set; }

        public Marker AddMarker(MarkerOptions options)
        {
            var m = new Marker(options.Title, options.Position, options.Icon);
            Markers.Add(m);
            return m;
        }

        public void MoveCamera(CameraUpdate update) { Camera = update; }

        public event EventHandler<MarkerClickEventArgs> MarkerClick;

        internal void Tap(Marker marker) => MarkerClick?.Invoke(this, new MarkerClickEventArgs(marker));

        public class MarkerClickEventArgs : EventArgs
        {
            internal MarkerClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        internal readonly double Latitude, Longitude;
        /// <summary>
        /// Values are stored as given. Android's LatLng clamps latitude to between -90 and 90 and
        /// wraps longitude into -180 to 180.
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
        internal readonly LatLng Southwest, Northeast;
        internal LatLngBounds(LatLng sw, LatLng ne) { Southwest = sw; Northeast = ne; }
        internal LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);

        public sealed class Builder : Java.Lang.Object
        {
            private double s = double.MaxValue, w = double.MaxValue, n = double.MinValue, e = double.MinValue;
            public Builder() { }

            public Builder Include(LatLng point)
            {
                s = Math.Min(s, point.Latitude); n = Math.Max(n, point.Latitude);
                // This takes a plain minimum and maximum of longitude, so the bounds never cross
                // the 180th meridian. Android's builder may extend across it when that gives the
                // narrower box.
                w = Math.Min(w, point.Longitude); e = Math.Max(e, point.Longitude);
                return this;
            }

            public LatLngBounds Build()
            {
                if (s > n) throw new InvalidOperationException("IllegalStateException: Include was never called, so the bounds are empty");
                return new LatLngBounds(new LatLng(s, w), new LatLng(n, e));
            }
        }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal readonly float Hue;
        internal BitmapDescriptor(float hue) { Hue = hue; }
    }

    public sealed class BitmapDescriptorFactory : Java.Lang.Object
    {
        private BitmapDescriptorFactory() { }
        public static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor(hue);
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        internal string Title;
        internal LatLng Position;
        internal BitmapDescriptor Icon;

        public MarkerOptions() { }
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    /// <summary>A pin on the map; the same object comes back in MarkerClick.</summary>
    public sealed class Marker : Java.Lang.Object
    {
        internal readonly string Title;
        internal readonly LatLng Position;
        internal readonly BitmapDescriptor Icon;
        internal Marker(string title, LatLng position, BitmapDescriptor icon) { Title = title; Position = position; Icon = icon; }
    }
}
