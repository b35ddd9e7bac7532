/*
 * Holds the gateway settings shared by one client and hands out its parts on demand. The settings
 * are the transaction and statistics URLs, the proxy, the debug flag and the preconfigured-proxy
 * switch. Login, Transact, Reports, Images and Sessions are each created on first access with a
 * reference back to this object and a copy of the current Proxy, then cached in a public field.
 * Validate is created bare. Because Proxy is copied only at creation, it must be set before a part
 * is first read. UsePreconfigProxy, by contrast, is pushed to every part already created whenever
 * it changes.
 */
using System;
using System.Net;

namespace TaldeTo
{
    public class TaldeTo
    {
        #region Public Property Definitions

        public bool _Debug = false;
        public bool debug
        {
            set { _Debug = value; }
            get { return _Debug; }
        }

        public string _transURL = default_transURL;
        public string transURL
        {
            set {
                // A blank or whitespace-only value stores the default instead, so setting "  "
                // gives default_transURL.
                string newtransURL = (value.Trim().Length == 0 ? default_transURL : value);
                if(_transURL != newtransURL)
                _transURL = newtransURL; }
            // The field is public and can be written directly, so the getter repeats the blank
            // check rather than relying on the setter.
            get { return (_transURL.Trim().Length > 0 ? _transURL : default_transURL); }
        }

        public string _statsURL = default_statsURL;
        public string statsURL
        {
            set {
                string newstatsURL = (value.Trim().Length == 0 ? default_statsURL : value);
                if (_statsURL != newstatsURL)
                    _statsURL = newstatsURL; }
            // Same fallback as transURL: a blank field written directly still reads as
            // default_statsURL.
            get { return (_statsURL.Trim().Length > 0 ? _statsURL : default_statsURL);  }
        }

        /// <summary>
        /// Read only when a part is created; later changes do not reach parts already built.
        /// </summary>
        private IWebProxy _Proxy;
        public IWebProxy Proxy
        {
            set { _Proxy = value; }
            get { return _Proxy; }
        }

        private bool _usePreconfigProxy;
        public bool UsePreconfigProxy
        {
            set {
                // The parts hand the value back to this parent, so an unchanged value stops here.
                if (_usePreconfigProxy == value) return;
                _usePreconfigProxy = value;
                // Parts not yet created are skipped here.
                if (_Login != null) _Login.UsePreconfigProxy = _usePreconfigProxy;
                if (_Transact != null) _Transact.UsePreconfigProxy = _usePreconfigProxy;
                if (_Reports != null) _Reports.UsePreconfigProxy = _usePreconfigProxy;
                if (_Images != null) _Images.UsePreconfigProxy = _usePreconfigProxy;
                if (_Sessions != null) _Sessions.UsePreconfigProxy = _usePreconfigProxy;
            }
            get { return _usePreconfigProxy; }
        }

        public Login _Login;
        public Login Login
        {
            get {
                if (_Login == null)
                {
                    _Login = new Login(this);
                    _Login.Proxy = _Proxy;
                }
                return _Login;
            }
        }

        public Transact _Transact;
        public Transact Transact
        {
            get {
                if (_Transact == null)
                {
                    _Transact = new Transact(this);
                    _Transact.Proxy = _Proxy;
                }
                return _Transact;
            }
        }

        public Reports _Reports;
        public Reports Reports
        {
            get {
                if (_Reports == null)
                {
                    _Reports = new Reports(this);
                    _Reports.Proxy = _Proxy;
                }
                return _Reports;
            }
        }

        public Images _Images;
        public Images Images
        {
            get {
                if (_Images == null)
                {
                    _Images = new Images(this);
                    _Images.Proxy = _Proxy;
                }
                return _Images;
            }
        }

        public Sessions _Sessions;
        public Sessions Sessions
        {
            get {
                if (_Sessions == null)
                {
                    _Sessions = new Sessions(this);
                    _Sessions.Proxy = _Proxy;
                }
                return _Sessions;
            }
        }

        public Validate _Validate;
        public Validate Validate
        {
            get {
                if (_Validate == null)
                {
                    // Unlike the other parts, Validate gets no parent reference and no proxy.
                    _Validate = new Validate();
                }
                return _Validate;
            }
        }

        #endregion

        #region Default settings

        /// <summary>
        /// Public and mutable, so changing these at runtime changes the fallback every instance
        /// uses for blank URLs.
        /// </summary>
        public static string default_transURL = "https://trans.gateway.example";
        public static string default_statsURL = "https://stats.gateway.example";

        public static string default_test_transURL = "http://test.gateway.example";
        public static string default_test_statsURL = "http://test.gateway.example";

        #endregion

        #region Versioning
        public string version = "1.0.0";
        #endregion
    }
}
