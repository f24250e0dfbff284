// A short example of a caller of the framework libraries: it starts the host stand-in as the start does (no
// add-ins), makes the session as the add-ins do, prints some of the sample company's data and shuts the host down.
namespace FrameworkExample
{
    using System;
    using System.Linq;
    using LannoTro.GPFramework;
    using LannoTro.PT;
    using Tamersoft.DexToNET;

    public static class Program
    {
        public static void Main()
        {
            DexApplication app = GPHost.Host.Start(GPHost.Host.ReadSettings());
            try
            {
                using (var session = new DexToNETGPSession(app))
                {
                    Company company = session.CurrentCompany;
                    Console.WriteLine("Company:  {0} ({1})", company.Name, company.IntercompanyId);
                    Console.WriteLine("Accounts: {0}", company.AccountInfo.Mask);

                    Customer customer = company.Customers.GetByNumber("ALPINE0001");
                    CustomerAddress address = customer.Addresses.GetByCode(customer.PrimaryShiptoAddressCode);
                    Console.WriteLine("Customer: {0} {1}, ship to {2} ({3})", customer.Number, customer.Name, address.Code, address.ContactName);

                    Item item = company.Items.GetByNumber("WIDGET-100");
                    Currency currency = company.FunctionalCurrency;
                    Console.WriteLine("Item:     {0} {1}, {2}", item.Number, item.Description, currency.FormatValue(item.Prices[currency.Id].Price));

                    var titles = new PTSession(session).PTInfo.TrxUserDefinedFields.Select(f => f.Title).Where(t => t.Length > 0);
                    Console.WriteLine("PT user-defined fields: {0}", string.Join(", ", titles));
                }
            }
            finally
            {
                GPHost.Host.Shutdown(app);
            }
        }
    }
}
