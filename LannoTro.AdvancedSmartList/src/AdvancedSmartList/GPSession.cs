/*
 * Wraps a Dex host application and exposes its currency data. The functional currency is read by
 * running a script against the host's main product and then looking up the returned ID in the
 * currency collection. The collection and currency info objects are created once in the
 * constructor and bound to this session.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Handlers;

namespace LannoTro.AdvancedSmartList
{
    public sealed class GPSession : IDisposable
    {
        private DexApplication _hostApplication;
        private CurrencyInfo _currencyInfo;
        private CurrencyCollection _currencies;

        public GPSession( DexApplication hostApplication )
        {
            if ( hostApplication == null )
            {
                throw new ArgumentNullException();
            }
        
            _hostApplication = hostApplication;

            // The host is stored first, so HostApplication is already set when these objects
            // receive this session.
            _currencyInfo = new CurrencyInfo(this);
            _currencies = new CurrencyCollection(this);

        }
    
        public DexApplication HostApplication
        {
            get { return _hostApplication; }
        }

        public Currency FunctionalCurrency
        {
            get
            {
                // Holds one string, the single value the script returns.
                StringArrayDataHandler resultHandler = new StringArrayDataHandler(1);

                // The script runs again on every get, so the result is never cached.
                using ( DexScript script = _hostApplication.CreateScript( resultHandler ) )
                {
                    script.AddStringReturnStatement( "'Functional Currency' of globals" );
                    script.Execute( _hostApplication.MainProduct );
                }

                string currencyId = resultHandler.Array[ 0 ].Trim();

                // A blank or whitespace-only ID means none is set, so the regional-settings
                // currency is used.
                if ( currencyId.Length == 0 )
                {
                    return Currency.FromRegionalSettings;
                }
                else
                {
                    // Any exception from the lookup also yields the regional-settings currency.
                    try
                    {
                        return Currencies[ currencyId ];
                    }
                    catch
                    {
                        return Currency.FromRegionalSettings;
                    }
                }
            }
        }
        
        public CurrencyCollection Currencies
        {
            get { return _currencies; }
        }
        
        public CurrencyInfo CurrencyInfo
        {
            get { return _currencyInfo; } 
        }

        public void Dispose()
        {
          
        }
    }
}
