// Stand-in for the title picklist COM object (PICKLISTFORSPOTSSOAPLib), a separate Windows program
// that talks to a service on the agent's site. This one lists the titles that the server stand-in
// serves at {wsSite}/picklist/titles in a plain modal dialog, and answers with the status that the
// agent chooses there.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Newtonsoft.Json;
using PICKLISTLib;

namespace PICKLISTFORSPOTSSOAPLib
{
	public enum FieldNumbers
	{
		FLN_ACCOUNTNAME = 1,
		FLN_SPLIT1 = 2,
		FLN_SPLIT2 = 3
	}

	public class SpotsInterfaceSoap
	{
		private sealed class PickListTitle
		{
			public int Id { get; set; }
			public string AccountName { get; set; }
			public string ParentName { get; set; }
			public string ClassName { get; set; }
		}

		private List<PickListTitle> _titles;

		public string wsUserName { get; set; }
		public string wsPassword { get; set; }
		public string wsSite { get; set; }
		public bool ViewAudioRelatedItems { get; set; }
		public bool ViewGoBack { get; set; }

		public void InitParameter(string user, int windowHandle)
		{
			wsUserName = user;
		}

		public string GetElementFieldValue(int titleId, int field)
		{
			var title = Titles().FirstOrDefault(t => t.Id == titleId)
				?? throw new ArgumentException($"Unknown title ID {titleId}.");
			switch ((FieldNumbers)field)
			{
				case FieldNumbers.FLN_ACCOUNTNAME: return title.AccountName;
				case FieldNumbers.FLN_SPLIT1: return title.ParentName;
				case FieldNumbers.FLN_SPLIT2: return title.ClassName;
				default: throw new ArgumentOutOfRangeException(nameof(field));
			}
		}

		public int EditElement(int titleId, out StatusTypesEnum status)
		{
			var chosen = StatusTypesEnum.IAircheckPickList_StatusTypeClose;
			using (var dialog = new Form { Text = "Pick List", Width = 900, Height = 600, StartPosition = FormStartPosition.CenterParent })
			{
				var list = new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false, Dock = DockStyle.Fill };
				foreach (var column in new[] { "ID", "Account", "Parent", "Class" })
					list.Columns.Add(column, column == "ID" ? 80 : 250);
				foreach (var title in Titles())
				{
					var item = list.Items.Add(new ListViewItem(new[] { title.Id.ToString(), title.AccountName, title.ParentName, title.ClassName }) { Tag = title.Id });
					item.Selected = title.Id == titleId;
				}

				var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
				void AddButton(string text, StatusTypesEnum status, bool visible = true)
				{
					var button = new Button { Text = text, AutoSize = true, Visible = visible };
					button.Click += (s, e) =>
					{
						if (status == StatusTypesEnum.IAircheckPickList_StatusTypeFullyTitledSpot && list.SelectedItems.Count == 0)
							return;
						chosen = status;
						dialog.Close();
					};
					buttons.Controls.Add(button);
				}
				AddButton("Pick Title", StatusTypesEnum.IAircheckPickList_StatusTypeFullyTitledSpot);
				AddButton("Junk", StatusTypesEnum.IAircheckPickList_StatusTypeJunk);
				AddButton("Go Back", StatusTypesEnum.IAircheckPickList_StatusTypeGoBack, ViewGoBack);
				AddButton("Cancel", StatusTypesEnum.IAircheckPickList_StatusTypeCancel);
				AddButton("Close", StatusTypesEnum.IAircheckPickList_StatusTypeClose);
				list.DoubleClick += (s, e) => ((Button)buttons.Controls[0]).PerformClick();

				dialog.Controls.Add(list);
				dialog.Controls.Add(buttons);
				dialog.ShowDialog();

				status = chosen;
				return chosen == StatusTypesEnum.IAircheckPickList_StatusTypeFullyTitledSpot ? (int)list.SelectedItems[0].Tag : titleId;
			}
		}

		private List<PickListTitle> Titles()
		{
			if (_titles == null)
			{
				using (var client = new WebClient())
				{
					_titles = JsonConvert.DeserializeObject<List<PickListTitle>>(client.DownloadString(wsSite.TrimEnd('/') + "/picklist/titles"));
				}
			}
			return _titles;
		}
	}
}
