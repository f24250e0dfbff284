/*
 * Opens the host's account lookup window, prefilled from an account seed string, and keeps at most
 * one such lookup alive at a time. Open disposes any earlier lookup and wraps the Account_Lookup
 * window with its select button and the scroll window's account number column. It opens that
 * wrapper with the caller's select handler, then runs a generated sanscript that fills the segment
 * components, main segment, display series, sort order and account type filters before running the
 * window's own scripts. UnMapEvents disposes the shared lookup, but only when its select handler
 * points at the given object.
 */
using System;

using Tamersoft.DexToNET;
using LannoTro.GPFramework;

namespace LannoTro.AA
{
    public class AccountLookup : DexLookupWindow
	{
		/// <summary>
		/// Shared by Open and UnMapEvents: Open replaces it and UnMapEvents clears it, so at most
		/// one lookup wrapper is kept at a time.
		/// </summary>
		private static AccountLookup _lookup;

        public enum DisplaySeries : short
        {
            All = 1
        };

        public enum AccountSortOption : short
        {
            AccountNumber = 1
        };

        #region Constructor
		private AccountLookup(DexWindow lookupWindow, DexWindowField selectButton, DexWindowField selectField)
			: base(lookupWindow, selectButton, selectField)
		{
		}

		static AccountLookup()
		{
			_lookup = null;
		}
		#endregion

		#region Public Methods
		public static void Open(DexApplication dexApp, string accountSeed,
			DisplaySeries displaySeries, bool includePosting, bool includeUnit, bool includeUnitAlloc, bool includePostingAlloc,
			LookupSelectHandler selectHandler)
		{
			AccountInfo accountInfo = ThisApplication.GPSession.CurrentCompany.AccountInfo;

			// A null seed becomes empty, so Split still works and the segment assignments below
			// are skipped.
			if(accountSeed == null) accountSeed = "";
			// Splits on the first character of the company's separator, so "000-1100-00" with '-'
			// gives three segments, written to components 1, 2 and 3.
			string[] accountSegments = accountSeed.Split(new char[] { accountInfo.SegmentSeparator[0] });

			// The earlier lookup is disposed before a new one is made, so an old wrapper and its
			// handler are not left alive beside the new one.
			if(_lookup != null)
			{
				_lookup.Dispose();
				_lookup = null;
			}

			DexForm accountLookupForm = dexApp.MainProduct.Forms["Account_Lookup"];
			DexWindow lookupWindow = accountLookupForm.Windows["Account_Lookup"];
			DexScrollingWindow lookupScrollWindow = accountLookupForm.ScrollingWindows["Account_Scroll"];

			_lookup = new AccountLookup(lookupWindow, lookupWindow.Fields["Select Button"],
				lookupScrollWindow.Fields["Account Number"]);
			// The wrapper is opened before the script runs, because the script aborts when the
			// form is not open.
			_lookup.Open(selectHandler);

			using(DexScript script = dexApp.CreateScript())
			{
				script.Append("default form to Account_Lookup;\r\n");
				script.Append("default window to Account_Lookup;\r\n");

				script.Append("if not isopen(form Account_Lookup) then\r\n");
				script.Append("abort script;\r\n");
				script.Append("end if;\r\n");

				// An empty seed leaves every segment and the main segment field untouched; only
				// display series, sort and type filters are set.
				if(accountSeed.Length != 0)
				{
					for(int i = 0; i < accountSegments.Length; i++)
					{
						// Components are one-based, so segment i goes to component i+1; each value
						// is trimmed and escaped before it is written.
						script.Append("component("); script.Append(i+1); script.Append(") of field '(L) Account Number' = ");
						script.AppendEscapedString(accountSegments[i].Trim()); script.Append(";\r\n");
					}
					
					// Indexes with the one-based main segment id. A seed with fewer segments
					// leaves the field as it is.
					if(accountSegments.Length >= accountInfo.MainSegment.Id)
						script.AppendFieldAssignment(lookupWindow.Fields["Main Account Segment"], accountSegments[accountInfo.MainSegment.Id - 1].Trim());
				}

				// Both values are cast to short because the window fields take integer values.
				script.AppendFieldAssignment(lookupWindow.Fields["Display Series"], (short)displaySeries);
				script.AppendFieldAssignment(lookupWindow.Fields["Sort By"], (short)AccountSortOption.AccountNumber);
				
				// Each type flag sets its own account type field; a flag left false leaves that
				// field as it is.
				if (includePosting)
				{
					script.AppendFieldAssignment(lookupWindow.Fields["(L) Account Type1"], (short)AccountType.Posting);
				}

				if (includeUnit)
				{
					script.AppendFieldAssignment(lookupWindow.Fields["(L) Account Type2"], (short)AccountType.Unit);
				}

				if (includeUnitAlloc)
				{
					script.AppendFieldAssignment(lookupWindow.Fields["(L) Account Type3"], (short)AccountType.UnitAlloc);
				}

				if (includePostingAlloc)
				{
					script.AppendFieldAssignment(lookupWindow.Fields["(L) Account Type4"], (short)AccountType.PostingAllocation);
				}

				// These run after all fields are assigned, so the window applies the restricted
				// types and the sort to the new values.
				script.Append("run script 'Restricted Type' of window Account_Lookup;\r\n");
				script.Append("run script delayed 'Sort By' of window Account_Lookup;\r\n");

				script.Execute(dexApp.MainProduct);
			}
		}

		public static void UnMapEvents(object eventTarget)
		{
			if (_lookup != null)
			{
				// Only a lookup whose handler points at eventTarget is disposed; a lookup opened
				// for another object stays open.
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
