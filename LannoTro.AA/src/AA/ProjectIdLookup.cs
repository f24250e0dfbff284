/*
 * Opens the job cost lookup of product 977, seeded with a project id, using the same single shared
 * instance pattern as the account lookup. Open disposes any earlier lookup, wraps the
 * ME_Job_Cost_Lookup window with its select button and ME_Job_ID column, and opens it with the
 * select handler. It then runs a script in product 977 that writes the seed, sets Sort By to 1,
 * calls the form's OPEN procedure and runs the Sort By script. UnMapEvents disposes the lookup
 * only for a matching handler target.
 */
using LannoTro.GPFramework;
using Tamersoft.DexToNET;

namespace LannoTro.AA
{
    public class ProjectIdLookup : DexLookupWindow
	{
		private static ProjectIdLookup _lookup;

        #region Constructor
		private ProjectIdLookup(DexWindow lookupWindow, DexWindowField selectButton, DexWindowField selectField)
			: base(lookupWindow, selectButton, selectField)
		{
		}

		static ProjectIdLookup()
		{
			_lookup = null;
		}
		#endregion

		#region Public Methods
		public static void Open(DexApplication dexApp, string projectIdSeed, LookupSelectHandler selectHandler)
		{
			// A null seed becomes empty, so the ID field is written as an empty string.
			if(projectIdSeed == null) projectIdSeed = "";

            if (_lookup != null)
			{
				_lookup.Dispose();
				_lookup = null;
			}

			// 977 is the same product id as the PT constant in ThisApplication.
			DexForm projIdLookupForm = dexApp.Products[977].Forms["ME_Job_Cost_Lookup"];
			DexWindow lookupWindow = projIdLookupForm.Windows["ME_Job_Cost_Lookup"];
			DexScrollingWindow lookupScrollWindow = projIdLookupForm.ScrollingWindows["ME_Job_Cost_Lookup_Scroll"];

			_lookup = new ProjectIdLookup(lookupWindow, lookupWindow.Fields["Select Button"],
				lookupScrollWindow.Fields["ME_Job_ID"]);

			_lookup.Open(selectHandler);

			using(DexScript script = dexApp.CreateScript())
			{
				script.Append("if not isopen(form ME_Job_Cost_Lookup) then\r\n");
				script.Append("abort script;\r\n");
				script.Append("end if;\r\n");

				// The seed is escaped by DexApplication before it is joined into the script text.
				script.Append("ME_Job_ID of window ME_Job_Cost_Lookup  of form ME_Job_Cost_Lookup = "
					+ DexApplication.EscapeString(projectIdSeed) + ";\r\n");
				script.Append("'Sort By' of window ME_Job_Cost_Lookup of form ME_Job_Cost_Lookup = 1;\r\n");
				script.Append("call OPEN of form ME_Job_Cost_Lookup, 0;\r\n");

				script.Append("run script 'Sort By' of  window ME_Job_Cost_Lookup of form ME_Job_Cost_Lookup;\r\n");

				// The script runs in the context of product 977, the product whose form it names.
				script.Execute(dexApp.Products[977]);
			}
		}

		public static void UnMapEvents(object eventTarget)
		{
			if (_lookup != null)
			{
				if((_lookup.SelectHandler != null) && (_lookup.SelectHandler.Target == eventTarget))
				{
					_lookup.Dispose();
					_lookup = null;
				}
			}
		}
		#endregion
	}
}
