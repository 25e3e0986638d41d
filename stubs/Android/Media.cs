// Stand-in for Android: Android.Media (a player that keeps its state and a recorder that writes its file).
using System;
using System.IO;
using Android.Content;
using Android.Runtime;

namespace Android.Media
{
    /// <summary>Playback state shared by MediaPlayer and VideoView; playing ends after a short simulated duration.</summary>
    internal sealed class Playback
    {
        /// <summary>
        /// Every playback completes after DurationMs whatever the source, and a network source is
        /// never opened. Android plays the real media for its actual length.
        /// </summary>
        internal const int PrepareMs = 200, DurationMs = 3000;
        internal readonly object Owner;
        internal string Source;
        internal string State = "idle";   // idle, prepared, playing, paused, completed, stopped
        private bool prepared, startWhenPrepared;
        private int generation;
        private readonly Action prepared_, completion, error;

        internal Playback(object owner, Action onPrepared, Action onCompletion, Action onError = null)
        {
            Owner = owner; prepared_ = onPrepared; completion = onCompletion; error = onError;
        }

        internal void SetSource(string source)
        {
            Source = source; State = "idle"; prepared = false; generation++;
            lock (Stage.Gate) if (!Stage.Media.Contains(this)) Stage.Media.Add(this);
        }

        private bool Missing()
        {
            if (string.IsNullOrEmpty(Source)) return true;
            string s = Source;
            if (s.StartsWith("http://") || s.StartsWith("https://") || s.StartsWith("content://") || s.StartsWith("rtsp://")) return false;
            if (s.StartsWith("file://")) s = s.Substring(7);
            return !System.IO.File.Exists(s);
        }

        internal void Prepare()
        {
            if (Missing()) throw new IOException("no file to play at " + Source);
            prepared = true; State = "prepared";
        }

        internal void PrepareAsync()
        {
            int g = generation;
            UiLoop.PostDelayed(PrepareMs, () =>
            {
                if (g != generation) return;
                if (Missing()) { error?.Invoke(); return; }
                prepared = true;
                if (State == "idle") State = "prepared";
                prepared_();
                if (startWhenPrepared) { startWhenPrepared = false; Start(); }
            });
        }

        internal void Start()
        {
            if (State == "stopped") throw new InvalidOperationException("IllegalStateException: started after Stop without a new prepare");
            // A start made before the prepare finishes is remembered and runs once PrepareAsync
            // completes. Android's MediaPlayer treats start in that state as an invalid call
            // rather than deferring it.
            if (!prepared) { startWhenPrepared = true; return; }
            if (State == "playing") return;
            State = "playing";
            int g = ++generation;
            UiLoop.PostDelayed(DurationMs, () =>
            {
                if (g != generation || State != "playing") return;
                State = "completed";
                completion();
            });
        }

        internal void Pause() { if (State == "playing") { State = "paused"; generation++; } }
        internal void Stop() { State = "stopped"; prepared = false; generation++; }
        internal void Reset() { State = "idle"; prepared = false; generation++; }
        internal void Release() { Stop(); lock (Stage.Gate) Stage.Media.Remove(this); }
        internal bool IsPlaying => State == "playing";
    }

    public class MediaPlayer : Java.Lang.Object
    {
        private readonly Playback playback;

        public MediaPlayer()
        {
            playback = new Playback(this, () => Prepared?.Invoke(this, EventArgs.Empty), () => Completion?.Invoke(this, EventArgs.Empty),
                () => Error?.Invoke(this, new ErrorEventArgs()));
        }

        public bool IsPlaying => playback.IsPlaying;

        public void SetDataSource(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new IOException("no path to play");
            playback.SetSource(path);
        }

        public void SetDataSource(Context context, Android.Net.Uri uri) => playback.SetSource(uri?.ToString());

        public void Prepare() => playback.Prepare();
        public void PrepareAsync() => playback.PrepareAsync();
        public void Start() => playback.Start();
        public void Pause() => playback.Pause();
        public void Stop() => playback.Stop();
        public void Reset() => playback.Reset();
        public void Release() => playback.Release();

        public event EventHandler Prepared;
        public event EventHandler Completion;
        /// <summary>Raised when an asynchronous prepare cannot open the source.</summary>
        public event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// These event args carry no what and extra codes, unlike the arguments of Android's error
        /// callback.
        /// </summary>
        public class ErrorEventArgs : EventArgs { }
    }

    public enum AudioSource { Mic = 1 }
    public enum OutputFormat { ThreeGpp = 1 }
    public enum AudioEncoder { AmrNb = 1 }

    /// <summary>Records "audio": the output file gets placeholder bytes.</summary>
    public class MediaRecorder : Java.Lang.Object
    {
        internal string OutputFile;
        internal bool Recording;

        public MediaRecorder() { }

        /// <summary>
        /// The three setters ignore their argument and check no call order. Android's MediaRecorder
        /// uses them to configure the recording and throws IllegalStateException when they come in
        /// the wrong order.
        /// </summary>
        public void SetAudioSource(AudioSource audioSource) { }
        public void SetOutputFormat(OutputFormat outputFormat) { }
        public void SetAudioEncoder(AudioEncoder audioEncoder) { }
        public void SetOutputFile(string path) { OutputFile = path; }

        public void Prepare()
        {
            if (OutputFile == null) throw new InvalidOperationException("IllegalStateException: no output file");
            // Missing folders are created here. Android does not create them, and prepare fails
            // instead.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(OutputFile)));
            using (new FileStream(OutputFile, FileMode.OpenOrCreate)) { }
        }

        public void Start()
        {
            if (OutputFile == null) throw new InvalidOperationException("IllegalStateException: not prepared");
            Recording = true;
            lock (Stage.Gate) if (!Stage.Media.Contains(this)) Stage.Media.Add(this);
        }

        public void Stop()
        {
            if (!Recording) throw new InvalidOperationException("IllegalStateException: not recording");
            Recording = false;
            var bytes = new byte[1024];
            var header = System.Text.Encoding.ASCII.GetBytes("#!AMR\n");
            Array.Copy(header, bytes, header.Length);
            System.IO.File.WriteAllBytes(OutputFile, bytes);
        }

        public void Reset() { Recording = false; OutputFile = null; }

        public void Release()
        {
            Reset();
            lock (Stage.Gate) Stage.Media.Remove(this);
        }
    }
}
