/*
 * Binds the rows of a DataView to list cells for a friends list, filling a name, a count and a
 * status label for each row. Each newly built cell gets a FriendList_CellView controller, stored
 * under a running index. That index is also put in the cell background's Tag, so a recycled view
 * can be mapped back to its controller. Status labels come from a pipe-separated lookup row that
 * the constructor loads once.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Content;
using Android.OS;
using System.Data;
using System.Collections.Generic;
using Android.Graphics.Drawables;

namespace EvveNix
{

    class Adapter_FriendList : BaseAdapter<DataRow>
    {
        /// <summary>
        /// Keys run 0, 1, 2… in creation order, so the entry count equals the number of cell views
        /// built so far.
        /// </summary>
        Dictionary<int, FriendList_CellView> controllers;


        Activity context;
        public DataView dataView;
		private string[] FriendStates;

        public Adapter_FriendList(Activity context, DataView dataView)
            : base()
        {
            this.context = context;
            this.dataView = dataView;

            controllers = new Dictionary<int, FriendList_CellView>();

			DataRow[] drFriendStates = Globals.dtNIBLabels.Select ("Code='FRIENDREQUESTSTATES'");
			if (drFriendStates.Length > 0) {
				FriendStates = new string[drFriendStates.Length];
				// Only the first matching row is used; its Description is split on '|' into status
				// texts indexed from 0.
				FriendStates = drFriendStates[0]["Description"].ToString().Split('|');
			}
        }

        public override long GetItemId(int position)
        {
            return position;
        }
        public override DataRow this[int position]
        {
            get { return this.dataView[position].Row; }
        }
        public override int Count
        {
            get { return this.dataView.Count; }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DataRow row = this.dataView[position].Row;

            FriendList_CellView controller;
            if (convertView == null)
            {
                controller = new FriendList_CellView(context, row);

                // Tag is set to Count before the Add below, so the first cell gets key 0 and the
                // Add stores it under that same key.
                controller.imageBackground.Tag = controllers.Count;

				controller.imageBackground.SetBackgroundDrawable (Globals.ImageBackgroundGeneralList);
                controllers.Add(controllers.Count, controller);
            }
            else
            {
                // A recycled view has its key read back from its background Tag, which was set
                // when the view was first built.
                if (!controllers.TryGetValue(Convert.ToInt16(convertView.FindViewById<ImageView>(Resource.Id.ImageBackground).Tag), out controller))
                {
                    Globals.WriteLog("Cant find View... " + this.Class.Name);
                }
            }

			controller.dr = row;

			
			controller.imageBackground.SetBackgroundDrawable (Globals.ImageBackgroundGeneralList);

            controller.textUserName.Text = row["UserName"].ToString();
            controller.textTrexCnt.Text = row["TrexCount"].ToString();
			// FriendStatus indexes the split status list; with a Description of "A|B|C", a status
			// of 2 shows "C".
			controller.textStatus.Text = FriendStates[Convert.ToInt16(row ["FriendStatus"].ToString ())];

            return controller.view;
        }
    }
}
