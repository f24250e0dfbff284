/*
 * Checks what the session reads from the host and how it reacts to changes there. Each test goes
 * through WithSession, so it gets a new host and session and its own changes to host globals stay
 * with it. The tests cover company, user, date and version. They also cover switch-date and
 * switch-company events, account and currency setup and formatting, system error messages, and the
 * PT session's user-defined field titles.
 */
using System;
using System.Linq;
using LannoTro.GPFramework;
using LannoTro.PT;
using Tamersoft.DexToNET;
using Xunit;

namespace LannoTro.Tests
{
    /// <summary>The session over the host stand-in, made as the add-in makes it, on the seed's sample data.</summary>
    public class SessionTests
    {
        /// <summary>
        /// Builds the session over the host's application the way the add-in does, then hands both
        /// to the test. The nested usings dispose the session first and the host after it, even
        /// when an assertion throws.
        /// </summary>
        private static void WithSession(Action<DexApplication, DexToNETGPSession> test)
        {
            using (var host = new HostFixture())
            using (var session = new DexToNETGPSession(host.App))
            {
                test(host.App, session);
            }
        }

        [Fact]
        public void SessionReadsTheHostsDatabaseCompanyUserAndDate()
        {
            WithSession((app, session) =>
            {
                Assert.Equal("DYNAMICS", session.SystemDbName);
                Assert.Equal(1, session.CurrentCompany.Id);
                Assert.Equal("Fabrikam, Inc.", session.CurrentCompany.Name);
                Assert.Equal("TWO", session.CurrentCompany.IntercompanyId);
                Assert.Equal("sa", session.CurrentUser.Id);
                Assert.Equal(0, session.CurrentUser.LanguageId);
                Assert.Equal(new DateTime(2017, 4, 12), session.CurrentUserDate);
            });
        }

        [Fact]
        public void VersionComesFromTheHostsModuleInfo()
        {
            WithSession((app, session) =>
            {
                Assert.Equal(new Version(10, 0, 1193), session.Version);
                Assert.Equal("10.00g1193", session.VersionString);
                // Besides the values, the test checks that the version came from a script the
                // session ran on the host, found in the scripts DexScript records as executed.
                Assert.Contains(DexScript.ExecutedScripts, s => s.Text.Contains("Runtime_GetModuleInfo(0, 66, lMinor, lBuild)"));
            });
        }

        [Fact]
        public void SwitchDateRaisesTheEventOnlyWhenTheDateDiffers()
        {
            WithSession((app, session) =>
            {
                int raised = 0;
                session.CurrentUserDateChanged += (s, e) => raised++;
                DexWindowField ok = app.MainProduct.Forms["Switch Date"].Windows["SY_Set_User_Date"].Fields["OK Button"];

                // Pressing OK while the host's User Date global still equals the session's date
                // must not raise the event.
                ok.OnChange();
                Assert.Equal(0, raised);

                // Changing the global first makes the next OK press a real change, so the event
                // fires once and the session takes the new date.
                app.MainProduct.Globals["User Date"].Value = new DateTime(2017, 5, 1);
                ok.OnChange();
                Assert.Equal(1, raised);
                Assert.Equal(new DateTime(2017, 5, 1), session.CurrentUserDate);
            });
        }

        [Fact]
        public void SwitchCompanyRaisesTheEventsOnlyWhenTheValuesDiffer()
        {
            WithSession((app, session) =>
            {
                int companyRaised = 0, userRaised = 0;
                session.CurrentCompanyChanged += (s, e) => companyRaised++;
                session.CurrentUserChanged += (s, e) => userRaised++;
                DexWindowField ok = app.MainProduct.Forms["Switch Company"].Windows["Switch Company"].Fields["OK Button"];

                // Neither Company ID nor User ID has changed yet, so neither event may fire.
                ok.OnChange();
                Assert.Equal(0, companyRaised + userRaised);

                app.MainProduct.Globals["Company ID"].Value = (short)2;
                app.MainProduct.Globals["User ID"].Value = "LESSONUSER1";
                // Both globals changed before one OK press, so each event fires exactly once. The
                // user's language id is then read for the new user.
                ok.OnChange();
                Assert.Equal(1, companyRaised);
                Assert.Equal(1, userRaised);
                Assert.Equal("LESSONUSER1", session.CurrentUser.Id);
                Assert.Equal(2, session.CurrentUser.LanguageId);
            });
        }

        [Fact]
        public void AccountFormatFollowsTheSegments()
        {
            WithSession((app, session) =>
            {
                AccountInfo info = session.CurrentCompany.AccountInfo;
                // In the mask each segment is a run of letters sized to its length (3, 4 and 2),
                // and the separator is escaped with a backslash.
                Assert.Equal(@"aaa\-aaaa\-aa", info.Mask);
                Assert.Equal("-", info.SegmentSeparator);
                Assert.Equal(3, info.SegmentCount);
                Assert.Equal("Account", info.MainSegment.Name);
                Assert.Equal(new[] { "Division", "Account", "Department" }, info.Segments.Cast<AccountSegment>().Select(s => s.Name));
            });
        }

        [Fact]
        public void AccountsByIndexByNumberAndAll()
        {
            WithSession((app, session) =>
            {
                AccountFactory accounts = session.CurrentCompany.Accounts;
                // GetByIndex takes the account's index, the same value GetByNumber reports back
                // through Index.
                Account byIndex = accounts.GetByIndex(4);
                Assert.Equal("100-5100-01", byIndex.Number);
                Assert.Equal("Salaries and Wages - Administration", byIndex.Description);
                Assert.Equal(AccountType.Posting, byIndex.AccountType);
                Assert.Equal(2, accounts.GetByNumber("000-1200-00").Index);
                Assert.Equal(AccountType.Unit, accounts.GetByNumber("000-9100-00").AccountType);
                Assert.Equal(6, accounts.GetAll().Count);
            });
        }

        [Fact]
        public void CurrenciesFormatAsTheirSetupSays()
        {
            WithSession((app, session) =>
            {
                Currency dollars = session.CurrentCompany.FunctionalCurrency;
                Currency dinars = session.Currencies["Z-KWD"];
                Assert.Equal("Z-US$", dollars.Id);
                // Assert.Same requires lookup by numeric index and by id to return one cached
                // instance, not two equal ones.
                Assert.Same(dinars, session.Currencies[(short)1012]);
                Assert.Equal("USD", session.Currencies[(short)1007].IsoCurrencyCode);

                // The expected texts show extra decimals dropped rather than rounded: -1234.5678
                // gives 1,234.56 with two places and 1,234.567 with three.
                Assert.Equal("-$1,234.56", dollars.FormatValue(-1234.5678m));
                Assert.Equal("(1,234.567 KD)", dinars.FormatValue(-1234.5678m));
                // Passing false leaves out the currency symbol but keeps grouping and decimals.
                Assert.Equal("1,234.567", dinars.FormatValue(1234.5678m, false));
                // The input mask is wrapped in a group and anchored so the whole string must
                // match. For dinars a negative is accepted only in parentheses, and a leading
                // minus is rejected.
                Assert.Matches("^(" + dollars.GetRegexInputMask() + ")$", "-1234.56");
                Assert.Matches("^(" + dinars.GetRegexInputMask() + ")$", "(1234.567)");
                Assert.DoesNotMatch("^(" + dinars.GetRegexInputMask() + ")$", "-1234.567");

                // CurrencyInfo works as a format provider. An empty format formats in the
                // functional currency, and a currency id as the format selects that currency.
                Assert.Equal("$12.50 / 12.500 KD", string.Format(session.CurrencyInfo, "{0:} / {1:Z-KWD}", 12.5m, 12.5m));
            });
        }

        [Fact]
        public void ACurrencyLoadedByIndexIsFoundByItsIdInAnotherCase()
        {
            WithSession((app, session) =>
            {
                Currency dinars = session.Currencies[(short)1012];
                // A currency first loaded by index must still be found by its id typed in another
                // case.
                Assert.Equal(dinars, session.Currencies["z-kwd"]);
            });
        }

        [Fact]
        public void AnUnknownCurrencyThrows()
        {
            WithSession((app, session) =>
            {
                // An unknown id and an unknown index both throw ArgumentOutOfRangeException rather
                // than returning null.
                Assert.Throws<ArgumentOutOfRangeException>(() => session.Currencies["Z-NONE"]);
                Assert.Throws<ArgumentOutOfRangeException>(() => session.Currencies[(short)9999]);
            });
        }

        [Fact]
        public void SystemErrorMessagesInTheUsersLanguage()
        {
            WithSession((app, session) =>
            {
                Assert.Equal("The record could not be saved.", session.SystemErrorMessages[2].MessageText);
            });
        }

        [Fact]
        public void PTInfoReadsTheUserDefinedFieldTitles()
        {
            WithSession((app, session) =>
            {
                // The PT session wraps the core session. Seven fields are expected, and those
                // without a title come back as empty strings.
                TrxUserDefinedFieldInfo[] fields = new PTSession(session).PTInfo.TrxUserDefinedFields;
                Assert.Equal(new[] { "Phase", "Task", "Region", "", "", "", "" }, fields.Select(f => f.Title));
                Assert.True(fields[0].UseForBudgets);
                Assert.True(fields[1].UseConstantValue);
                Assert.False(fields[2].UseForBudgets);
            });
        }
    }
}
