/*
 * Carries a media update notice: which kind of media changed, the items GUID it concerns and the
 * related data row, all set once at construction and exposed as read-only fields.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Android.App;
using Android.OS;
using Android.Content;

using EvveNix.wsMyGeoTrex;


namespace EvveNix
{
	public class GetMediaAsyncUpdatedEventArgs:EventArgs
	{
		public enum MediaType
		{
			ThumbNail,
			FullImage,
			Sound,
			BaseInfo,
			ItemsThumbNail,
			ItemsBackground
		}							 
		
		public readonly MediaType mode;	
		public readonly string TrexMainItemsGUID;
		public readonly DataRow drRow;
		
		public GetMediaAsyncUpdatedEventArgs(MediaType mode, string TrexMainItemsGUID, DataRow drRow)
		{
			this.mode = mode;	
			this.TrexMainItemsGUID = TrexMainItemsGUID;
			this.drRow = drRow;
		}
	}
}
