/*
 * Plays one trex video full-screen in portrait. OnCreate derives a temp ".mp4" path from the GUID
 * extra, shows a wait dialog and fetches the video either from a local database row or from the
 * web service asynchronously. Either source is written to that file, and PlayVideo closes the
 * dialog and hands the file to the VideoView. The Prepared handler starts playback, and Completion
 * finishes the activity, whose Finish override detaches both handlers.
 */
namespace EvveNix
{
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;
    
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Net;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    [Activity(Theme = "@style/Theme.NoTitle", ScreenOrientation = ScreenOrientation.Portrait)]			
    public class MediaPlayer : Activity
    {

        #region Implementation

        private VideoView videoView;
        private DataSet ds;
        private DataTable dt;
        private wsEvveNix.EvveNix _MGTws;
        /// <summary>
        /// Set once in OnCreate and shared by both fetch paths and PlayVideo.
        /// </summary>
        private string sfile = string.Empty;
        
        public MediaPlayer()
        {
        }

        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);

            // Create your application here
            SetContentView(Resource.Layout.MediaPlayer);

            this.SetupOutlets();
            this.SetupTheme();
            this.SetupLabels();
            this.SetupEvents();
            
            // E.g. GUID "abc" gives Globals.TmpDir + "/abc.mp4"; an existing file of that name is
            // overwritten when the video is written.
            sfile = Globals.TmpDir + "/" + this.Intent.GetStringExtra("GUID") + ".mp4";

            // The wait dialog is dismissed in PlayVideo, or where no video can be had.
            Globals.pd = new ProgressDialog(this);
            Globals.pd.SetMessage(Globals.GEN_PLEASEWAIT);
            Globals.pd.SetIcon(0);
            Globals.pd.SetProgressStyle(ProgressDialogStyle.Spinner);
            Globals.pd.Show();
                        
            this.RetrieveVideo();
        }
    
        /// <summary>
        /// Doubles single quotes and turns null into empty, e.g. O'Neil becomes O''Neil, so the
        /// value stays one SQL string literal.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        private void RetrieveVideo()
        {
            // The boolean extra FromLocalDB, false when absent, chooses between the local database
            // and the web service.
            if (this.Intent.GetBooleanExtra("FromLocalDB", false) == true)
            {
                DataTable dtMedia = Globals.Database.dbMGT.GetDataTable("tmp","SELECT MediaVideo, MediaVideoType FROM MyGeoTrex_Trex_Main_Descriptions WHERE TrexMainGUID='" + SqlQuote(this.Intent.GetStringExtra("GUID")) + "' AND Language='" + SqlQuote(Globals.UserData.Language) + "'");

                // Without a row for the GUID and language there is no video, and the screen closes.
                if (dtMedia.Rows.Count > 0 && dtMedia.Rows[0]["MediaVideo"] != System.DBNull.Value)
                {
                    FileStream fs = new FileStream(sfile, FileMode.Create, FileAccess.Write);
                    fs.Write(((Byte[])dtMedia.Rows[0]["MediaVideo"]), 0, ((Byte[])dtMedia.Rows[0]["MediaVideo"]).Length);
                    fs.Close();
                    fs.Dispose();

                    dtMedia.Dispose();
                    GC.Collect();
                            
                    this.PlayVideo();                        
                }                         
                else
                {
                    Globals.pd.Dismiss();
                    Globals.pd.Dispose();
                    Globals.pd = null;
                    this.Finish();
                }
            }
            else
            {
                // Retrieve the media from EvveNix API
                DataSet ds = new DataSet("EvveNix");
                // The request travels as a one-row table whose name carries the user ID.
                DataTable dt = new DataTable("EvveNix|" + Globals.UserData.UserID);
                
                dt.Columns.Add("MediaType", System.Type.GetType("System.String")).DefaultValue = "MediaVideo";
                dt.Columns.Add("DataTableName", System.Type.GetType("System.String")).DefaultValue = this.Intent.GetStringExtra("Table");
                dt.Columns.Add("GUID", System.Type.GetType("System.String")).DefaultValue = this.Intent.GetStringExtra("GUID");
                dt.Columns.Add("Language", System.Type.GetType("System.String")).DefaultValue = Globals.UserData.Language;                                                                                 
                
                // NewRow fills each cell from its column's DefaultValue, so this row holds the
                // media type, table name, GUID and language set above.
                DataRow row = dt.NewRow();
                dt.Rows.Add(row);
                
                ds.Tables.Add(dt);
            
                _MGTws = new wsEvveNix.EvveNix();
                _MGTws.Url = Globals.wsURL;
                // The handler is attached before the async call so the completion is not missed.
                _MGTws.EvveNixGetTrexMovieSoundCompleted += new EvveNix.wsEvveNix.EvveNixGetTrexMovieSoundCompletedEventHandler(Handle_MGTwsEvveNixGetTrexMovieCompleted);
                _MGTws.EvveNixGetTrexMovieSoundAsync(ds);
           }
        }
        
        /// <summary>
        /// Runs outside the UI thread, so playback and dialog work are posted with RunOnUiThread. A
        /// null or empty result skips the branch and does nothing more.
        /// </summary>
        private void Handle_MGTwsEvveNixGetTrexMovieCompleted(object sender, EvveNix.wsEvveNix.EvveNixGetTrexMovieSoundCompletedEventArgs args)
        {
            try
            {
                byte[] videoData = args.Result;
                
                //Only process if there is a result
                if (videoData != null && videoData.Length > 0)
                {
                    FileStream fs = new FileStream(sfile, FileMode.Create, FileAccess.Write);
                    fs.Write(videoData, 0, videoData.Length);
                    fs.Close();
                    fs.Dispose();
                                    
                    GC.Collect();
                    
                    this.RunOnUiThread(() => { this.PlayVideo(); });
                }
            }
            catch (System.Exception ex)
            {
                Globals.WriteLogFile("GeoTrexpeditinoBase-->MovieCompleted: " + ex.Message + "\n" + ex.StackTrace);
                // The call failed: the wait dialog closes and the user is told.
                this.RunOnUiThread(() =>
                {
                    if (Globals.pd != null)
                    {
                        Globals.pd.Dismiss();
                        Globals.pd.Dispose();
                        Globals.pd = null;
                    }
                    Globals.AlertMessage(Globals.MessageCode.GEN_UnableToConnect);
                });
            }
        }
        
        /// <summary>
        /// Closes the wait dialog before loading the file. VideoView then prepares the file and
        /// raises Prepared, where playback starts.
        /// </summary>
        private void PlayVideo()
        {
            if (Globals.pd != null)
            {
                Globals.pd.Dismiss();
                Globals.pd.Dispose();
                Globals.pd = null;
            }
            
            videoView.SetVideoURI(Android.Net.Uri.Parse("file://" + sfile));
            videoView.SetMediaController(new MediaController(this));
            videoView.RequestFocus();
        }
        
        private void videoView_Prepared(object sender, EventArgs e)
        {
	        videoView.Start();
        }
        
        /// <summary>
        /// The end of playback closes the screen, which goes through the Finish override.
        /// </summary>
        private void videoView_Completion(object sender, EventArgs e)
        {
            this.Finish();
        }              
 
        #region Protected Routines
        
        private void SetupOutlets()
        {
            videoView = FindViewById<VideoView>(Resource.Id.MediaPlayer);
        }
        
        private void SetupTheme()
        {
        }
        
        private void SetupLabels()
        {
        }
        
        private void SetupEvents()
        {
            this.videoView.Completion += new EventHandler(this.videoView_Completion);
            this.videoView.Prepared += new EventHandler(this.videoView_Prepared);
        }
        
        private void RemoveEvents()
        {           
            this.videoView.Completion -= new EventHandler(this.videoView_Completion);
            this.videoView.Prepared -= new EventHandler(this.videoView_Prepared);
        }
        
        #endregion

        /// <summary>
        /// Every call to Finish also detaches the VideoView handlers through Dispose.
        /// </summary>
        public override void Finish ()
        {
            base.Finish ();           
            this.Dispose();
        }

        public void Dispose()
        {
            this.RemoveEvents();
        }
        #endregion
    }
}
