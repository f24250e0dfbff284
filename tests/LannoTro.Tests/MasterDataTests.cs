/*
 * Tests that the company's master-data collections and setup readers return the seeded rows, and
 * that they throw when a row is missing. WithCompany starts a fresh host and session for each test
 * and hands the session's current company to the test. An optional configure action adjusts the
 * host settings before the start, and Version9 uses it so the host reports major version 9.
 * Execute runs raw SQL on the company connection, which the missing-row test uses to delete setup
 * rows. The ExtEnum and AmountType tests need no host.
 */
using System;
using System.Data;
using System.Linq;
using LannoTro.GPFramework;
using LannoTro.PT;
using Tamersoft.DexToNET;
using Xunit;

namespace LannoTro.Tests
{
    /// <summary>The company's master-data lookups and setup readers on the seed's sample rows, as a caller uses them.</summary>
    public class MasterDataTests
    {
        /// <summary>
        /// Each call builds a new HostFixture, so every test gets its own data folder and cleared
        /// hooks. Configure is applied to the settings before the host starts.
        /// </summary>
        private static void WithCompany(Action<Company> test, Action<HostSettings> configure = null)
        {
            using (var host = new HostFixture(configure))
            using (var session = new DexToNETGPSession(host.App))
            {
                // The session is disposed before the host when the test returns or throws.
                test(session.CurrentCompany);
            }
        }

        /// <summary>The host before version 10 (GP 9): Runtime_GetModuleInfo answers major 9.</summary>
        private static void Version9(HostSettings settings)
        {
            settings.ModuleInfo["0,65"] = new short[] { 9, 0, 4 };
            settings.ModuleInfo["0,66"] = new short[] { 9, 0, 1030 };
        }

        private static void Execute(Company company, string sql)
        {
            // The command is disposed before its connection; the affected-row count is not
            // checked.
            using (IDbConnection connection = company.CreateConnection())
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void CustomersWithTheirAddressesEftSalespersonTerritoryPriceLevelTermsAndAccount()
        {
            WithCompany(company =>
            {
                Customer customer = company.Customers.GetByNumber("ALPINE0001");
                Assert.Equal("Alpine Outfitters", customer.Name);
                Assert.False(customer.IsOnHold);
                Assert.Equal("Z-US$", customer.CurrencyId);
                Assert.Equal("000-1200-00", customer.RmArAccount.Number);

                // Sorted, because GetAll's order is not relied on.
                Assert.Equal(new[] { "PRIMARY", "WAREHOUSE" }, customer.Addresses.GetAll().Select(a => a.Code).OrderBy(c => c));
                Assert.Equal("Lee Harmon", customer.Addresses.GetByCode(customer.PrimaryShiptoAddressCode).ContactName);
                // The description is compared untrimmed, with its trailing spaces.
                Assert.Equal("88 Depot Lane  ", company.ShipToAddressCode.GetById(customer.Number, customer.PrimaryShiptoAddressCode).Description);
                // Five ship-to addresses across all customers, not just this one.
                Assert.Equal(5, company.ShipToAddressCode.GetAll().Count);

                Assert.True(customer.IsEft);
                Assert.Equal("000123456789", customer.Eft.ReceivingAccount);
                Assert.Equal(new DateTime(2017, 3, 1), customer.EFTPrenoteDate);

                Salesperson salesperson = company.Salespersons.GetById(customer.SalespersonId);
                // The salesperson's territory id matches the customer's own.
                Assert.Equal(customer.SalesTerritory, salesperson.SalesTerritoryId);
                Assert.Equal("Northeast region", salesperson.SalesTerritory.Description);
                Assert.Equal("Northeast region", company.SalesTerritories.GetById(customer.SalesTerritory).Description);
                Assert.Equal("Retail price", company.PriceLevels.GetById(customer.PriceLevel).Description);
                Assert.Equal("Net 30", company.PaymentTerms.GetById(customer.PaymentTermsId).Id);

                // GetAll returns every customer, inactive ones included.
                var all = company.Customers.GetAll();
                Assert.Equal(new[] { "ALPINE0001", "BAYVIEW0001", "CEDAR0001" }, all.Select(c => c.Number).OrderBy(n => n));
                Customer cedar = all.Single(c => c.Number == "CEDAR0001");
                Assert.True(cedar.IsInactive);
                // A customer with no account or EFT row gets null for these rather than an
                // exception.
                Assert.Null(cedar.RmArAccount);
                Assert.Null(cedar.Eft);
                Assert.True(all.Single(c => c.Number == "BAYVIEW0001").IsOnHold);
            });
        }

        [Fact]
        public void EftRowsComeFromSY06000FromVersion10()
        {
            WithCompany(company =>
            {
                // Without configure the host reports version 10.
                Assert.Equal(10, company.Session.Version.Major);
                Customer bayview = company.Customers.GetByNumber("BAYVIEW0001");
                Assert.Equal("000555000111", bayview.Eft.ReceivingAccount);
                Assert.True(bayview.Eft.IsEFTInactive);
                Assert.False(bayview.IsEft);
                // An inactive EFT row makes IsEft false and is explained in EFTError.
                Assert.Equal("EFT is inactive", bayview.EFTError);
                Assert.Equal(new[] { "BAYVIEW0001" }, bayview.CustomerEft.GetAll().Select(e => e.Number));
                // The prenote days read under version 10 (10) differ from those read under version
                // 9 (7).
                Assert.Equal(10, company.RmInfo.EftInfo.PrenoteDays);
            });
        }

        [Fact]
        public void EftRowsComeFromME147214BeforeVersion10()
        {
            WithCompany(company =>
            {
                // Version9 was passed as configure, so the older table is read.
                Assert.Equal(9, company.Session.Version.Major);
                Customer alpine = company.Customers.GetByNumber("ALPINE0001");
                Assert.Equal("000987654321", alpine.Eft.ReceivingAccount);
                Assert.Equal("011000015", alpine.Eft.ReceivingDfi);
                Assert.Equal(new DateTime(2009, 5, 1), alpine.Eft.DatePrenoteDone);
                Assert.True(alpine.IsEft);
                Assert.Equal(new[] { "ALPINE0001" }, alpine.CustomerEft.GetAll().Select(e => e.Number));

                Customer bayview = company.Customers.GetByNumber("BAYVIEW0001");
                Assert.False(bayview.Eft.IsEFTInactive);
                Assert.False(bayview.IsEft);
                // This row is not inactive, yet IsEft is false and the error gives its own reason.
                Assert.Equal("EFT Prenote was rejected", bayview.EFTError);
                Assert.Equal(7, company.RmInfo.EftInfo.PrenoteDays);
            }, Version9);
        }

        [Fact]
        public void ItemsWithPricesPerCurrencyUnitsClassPriceLevelAndSite()
        {
            WithCompany(company =>
            {
                Item item = company.Items.GetByNumber("WIDGET-100");
                Assert.Equal("Widget, 100 mm", item.Description);
                Assert.Equal(ItemType.SalesInventory, item.ItemType);
                // The item's own currency decimals (3) differ from those of its US$ price (2), so
                // a caller formatting a price reads the price's own decimals.
                Assert.Equal(3, item.DecimalPlacesCurrency);

                // Prices are indexed by currency id.
                Assert.Equal(12.5m, item.Prices["Z-US$"].Price);
                Assert.Equal(2, item.Prices["Z-US$"].DecimalPlacesCurrency);
                Assert.Equal(3.825m, item.Prices["Z-KWD"].Price);
                Assert.Equal(3, item.Prices["Z-KWD"].DecimalPlacesCurrency);
                // The price's currency object gives the ISO code.
                Assert.Equal("KWD", item.Prices["Z-KWD"].Currency.IsoCurrencyCode);

                UnitOfMeasureSchedule schedule = item.UnitOfMeasureSchedule;
                Assert.Equal("Each and box of 12", schedule.Description);
                Assert.Equal(new[] { "Box", "Each" }, schedule.Units.GetAll().Select(u => u.Id).OrderBy(u => u));
                Assert.Equal("Box of 12", schedule.Units.GetById("Box").Description);
                // Counts cover the whole company, not only this item's schedule.
                Assert.Equal(2, company.UnitOfMeasureSchedules.GetAll().Count);

                Assert.Equal("Hardware", company.ItemClassCode.GetByCode(item.ItemClassCode).Description);
                Assert.Equal(2, company.ItemClassCode.GetAll().Count);
                Assert.Equal("Retail price", company.PriceLevels.GetById(item.PriceLevelId).Description);
                Assert.Equal(2, company.PriceLevels.GetAll().Count);
                Assert.Equal("North depot", company.Sites.GetById("NORTH").Description);
                Assert.Equal(new[] { "MAIN", "NORTH" }, company.Sites.GetAll().Select(s => s.Id).OrderBy(s => s));

                var items = company.Items.GetAll();
                Assert.Equal(2, items.Count);
                // The other item is a kit.
                Assert.Equal(ItemType.Kit, items.Single(i => i.Number == "KIT-STARTER").ItemType);
            });
        }

        [Fact]
        public void SalesSetupTypesTablesShippingTermsTaxCommentsAndNotes()
        {
            WithCompany(company =>
            {
                SopInfo sop = company.SopInfo;
                Assert.Equal("NORTH", sop.Location);
                Assert.Equal(3, sop.DecimalPlacesCurrency);
                Assert.Equal(1, sop.DecimalPlacesQuantities);
                Assert.Equal("Region", sop.UserDefinedPrompt1);
                Assert.Equal("Job Number", sop.UserDefinedPrompt2);
                Assert.Equal("Notes", sop.UserDefinedPrompt10);

                // The lookup needs both the type number and the id; the same id under type 3
                // throws.
                SOPTypeId order = company.SOPTypeId.GetByTypeAndId(2, "STDORD");
                Assert.Equal(2, order.Type);
                Assert.Equal("Thank you for your order.", company.Comments.GetById(order.CommentId).Text);
                Assert.Equal(3, company.SOPTypeId.GetAll().Count);
                Assert.Equal(2, company.Comments.GetAll().Count);

                // Index is a short, so the expected value is cast to match.
                Assert.Equal((short)1, company.SalesUserDefinedTableSetups.GetByIndexTableValue(1, "WEST").Index);
                // Distinct makes the assertion count distinct entries rather than rows returned.
                Assert.Equal(3, company.SalesUserDefinedTableSetups.GetAll().Distinct().Count());
                Assert.Equal("Ground freight", company.ShippingMethodId.GetById("GROUND").Description);
                Assert.Equal(2, company.ShippingMethodId.GetAll().Count);
                Assert.Equal(new[] { "COD", "Net 10", "Net 30" }, company.PaymentTerms.GetAll().Select(t => t.Id).OrderBy(t => t));
                Assert.Equal("Tax exempt", company.TaxScheduleId.GetById("EXEMPT").Description);
                Assert.Equal(2, company.TaxScheduleId.GetAll().Count);
                // Notes are looked up by a decimal number.
                Assert.Equal("Prices held until year end.", company.RecordNotes.GetByNumber(2m).Text);
                Assert.Equal(2, company.RecordNotes.GetAll().Count);
            });
        }

        [Fact]
        public void SetupReadersReadTheirRow()
        {
            WithCompany(company =>
            {
                Assert.Equal("RETAIL", company.RmInfo.PriceLevelId);
                // The same instance comes back on each read of RmInfo.
                Assert.Same(company.RmInfo, company.RmInfo);
                Assert.Equal("MAIN", company.IvcInfo.Location);
                Assert.Equal(3, company.IvcInfo.DecimalPlacesCurrency);
                Assert.Equal(1, company.IvcInfo.DecimalPlacesQuantities);
                // InventoryInfo points back to its own company.
                Assert.Same(company, company.InventoryInfo.Company);
            });
        }

        [Fact]
        public void AnIdThatMatchesNoRowThrows()
        {
            WithCompany(company =>
            {
                // Each lookup throws ArgumentOutOfRangeException when no row matches.
                Assert.Throws<ArgumentOutOfRangeException>(() => company.Customers.GetByNumber("NOSUCH"));
                Assert.Throws<ArgumentOutOfRangeException>(() => company.Items.GetByNumber("NOSUCH"));
                // A price indexer for a currency the item has no price in throws as well.
                Assert.Throws<ArgumentOutOfRangeException>(() => company.Items.GetByNumber("KIT-STARTER").Prices["Z-KWD"]);
                Assert.Throws<ArgumentOutOfRangeException>(() => company.SOPTypeId.GetByTypeAndId(3, "STDORD"));
                Assert.Throws<ArgumentOutOfRangeException>(() => company.RecordNotes.GetByNumber(9m));

                // The EFT lookup answers null instead.
                Customer cedar = company.Customers.GetByNumber("CEDAR0001");
                // The two-argument EFT lookup returns null, unlike the other lookups, which throw.
                Assert.Null(cedar.CustomerEft.GetByNumber("CEDAR0001", "MAIN"));
                Assert.False(cedar.IsEft);
                // Without an EFT row IsEft is false and EFTError states why.
                Assert.Equal("EFT is not setup. Bank Country/Region is 'None'.", cedar.EFTError);
            });
        }

        [Fact]
        public void ASetupTableWithNoRowThrows()
        {
            // One host serves both sessions, so the deletes made in the first are seen by the
            // second.
            using (var host = new HostFixture())
            {
                using (var session = new DexToNETGPSession(host.App))
                {
                    Company company = session.CurrentCompany;
                    Execute(company, "DELETE FROM [dbo].[CM00101]");
                    // Only the EFT part of RmInfo needs this table, so RmInfo itself still reads.
                    Assert.Throws<ArgumentOutOfRangeException>(() => company.RmInfo.EftInfo);

                    // The remaining setup tables are emptied in the first session, whose readers
                    // go unused afterwards.
                    Execute(company, "DELETE FROM [dbo].[RM40101]");
                    Execute(company, "DELETE FROM [dbo].[IVC40100]");
                    Execute(company, "DELETE FROM [dbo].[SOP40100]");
                }

                // A new session's company reads its setup anew.
                using (var session = new DexToNETGPSession(host.App))
                {
                    Company company = session.CurrentCompany;
                    // Each of the four readers throws once its row is missing.
                    Assert.Throws<ArgumentOutOfRangeException>(() => company.RmInfo);
                    Assert.Throws<ArgumentOutOfRangeException>(() => company.IvcInfo);
                    Assert.Throws<ArgumentOutOfRangeException>(() => company.SopInfo);
                    Assert.Throws<ArgumentOutOfRangeException>(() => company.InventoryInfo);
                }
            }
        }

        [Fact]
        public void ExtEnumHelpersOverTheFrameworksAndPTsEnums()
        {
            // Names are sorted before comparing.
            Assert.Equal(new[] { "Kit", "SalesInventory", "Undefined" }, ExtEnum.GetNames<ItemType>().OrderBy(n => n));
            Assert.Equal(11, ExtEnum.GetValues<AmountType>().Length);
            // TrxCategory's values are held as bytes.
            Assert.Equal(typeof(byte), ExtEnum.GetUnderlyingType<TrxCategory>());

            // IsDefined accepts either a value or a name.
            Assert.True(ExtEnum.IsDefined<AmountType>((short)11));
            Assert.True(ExtEnum.IsDefined<AmountType>("Cash"));
            Assert.False(ExtEnum.IsDefined<AmountType>((short)12));
            // A null argument gives false rather than an exception.
            Assert.False(ExtEnum.IsDefined<ItemType>(null));

            // Assert.Same holds because each value is a single shared instance, found by name or
            // by numeric text.
            Assert.Same(TrxType.PTAdjustment, ExtEnum.Parse<TrxType>("PTAdjustment"));
            Assert.Same(TrxType.PTAdjustment, ExtEnum.Parse<TrxType>("5"));
            // Case is ignored only when asked; by default the wrong case throws ArgumentException.
            Assert.Same(AmountType.Cash, ExtEnum.Parse<AmountType>("cash", true));
            Assert.Throws<ArgumentException>(() => ExtEnum.Parse<AmountType>("cash"));
            // ParseDescription matches the display text, with case optional in the same way.
            Assert.Same(AmountType.SalesTax, ExtEnum.ParseDescription<AmountType>("Sales Tax"));
            Assert.Same(TrxType.POReceipt, ExtEnum.ParseDescription<TrxType>("purchase order receipt", true));
            Assert.Same(TrxCategory.Expense, ExtEnum.ToEnum<TrxCategory>(2));
            // A number with no defined value throws.
            Assert.Throws<ArgumentException>(() => ExtEnum.ToEnum<TrxType>(17));

            // Casting a number returns the same shared instance as the named value.
            Assert.Same(AmountType.ActualCostLabor, (AmountType)8);
            Assert.Same(TrxCategory.Cash, (TrxCategory)(short)3);
            Assert.Same(ItemType.Undefined, (ItemType)(short)2);
            Assert.Equal(11, (short)AmountType.Cash);
            Assert.Equal(15, (int)TrxType.ContractBill);
            Assert.Equal((byte)1, (byte)TrxCategory.Revenue);
            // Converting to string gives the numeric text, not the name.
            Assert.Equal("3", (string)ItemType.Kit);
            Assert.True(AmountType.Sales == (AmountType)1);
            // The values are references, so null is allowed and == and != handle it.
            AmountType none = null;
            Assert.True(none == null);
            Assert.False(none != null);
            // ToString gives the description, not the member name.
            Assert.Equal("Est. Cost Labor", AmountType.EstCostLabor.ToString());
        }

        [Fact]
        public void PTsAmountTypeGroupsCoverEachTypeOnce()
        {
            AmountType[][] groups = { AmountType.GetRevenueTypes(), AmountType.GetExpenseTypes(), AmountType.GetCashTypes() };
            // Group sizes of 5, 5 and 1 add up to the 11 values in all.
            Assert.Equal(new[] { 5, 5, 1 }, groups.Select(g => g.Length));
            // The sorted union equals all values, and since the sizes add up to 11, each type is
            // in exactly one group.
            Assert.Equal(
                ExtEnum.GetValues<AmountType>().Select(a => (short)a).OrderBy(v => v),
                groups.SelectMany(g => g).Select(a => (short)a).OrderBy(v => v));
            Assert.Contains(AmountType.SalesTax, AmountType.GetRevenueTypes());
            Assert.Contains(AmountType.Adjust, AmountType.GetExpenseTypes());

            // The groups line up with TrxCategory's values 1 to 3.
            Assert.Equal(new[] { "Revenue", "Expense", "Cash" }, Enumerable.Range(1, 3).Select(v => ((TrxCategory)v).Name));
        }
    }
}
