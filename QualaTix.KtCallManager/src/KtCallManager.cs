// This program's own wrapper around KT's call-manager OpenAPI COM component (KTOpenAPI.dll, which
// MainWindow registers with regsvr32). The component is a host that is not rebuilt here: it is bound
// late through its ProgID (the HKEY_CLASSES_ROOT class whose name holds "KTPCBIZ"), so no interop
// assembly is needed. Only the members MainWindow calls are wrapped; the component's events come in
// through its connection points and are handed on as the CID, info and error log events.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;
using DISPPARAMS = System.Runtime.InteropServices.ComTypes.DISPPARAMS;

namespace QualaTix.KtCallManager
{
    public static class KtCallManager
    {
        public delegate void KtCallManagerMessageEventHandler(string message);

        public static event KtCallManagerMessageEventHandler KtCallManagerCIDEvent;

        public static event KtCallManagerMessageEventHandler KtCallManagerInfoLogEvent;

        public static event KtCallManagerMessageEventHandler KtCallManagerErrorLogEvent;

        private static object _api;

        /// <summary>
        /// Created on first use, on the calling (UI) thread, so the component's events arrive
        /// through that thread's message loop.
        /// </summary>
        private static object Api
        {
            get
            {
                if (_api == null)
                {
                    // Uses the same name test as MainWindow's registry check, but also requires a
                    // CLSID subkey; the first matching name returned by the registry is used.
                    var progId = Registry.ClassesRoot.GetSubKeyNames().FirstOrDefault(name =>
                        name.ToUpper().Contains("KTPCBIZ") && Registry.ClassesRoot.OpenSubKey(name + @"\CLSID") != null);
                    if (progId == null)
                        throw new InvalidOperationException("KT OpenAPI 컴포넌트(KTPCBIZ)가 등록되어 있지 않습니다.");

                    // Throws when the ProgID cannot be resolved, leaving _api null, so the next
                    // use tries again.
                    _api = Activator.CreateInstance(Type.GetTypeFromProgID(progId, true));
                    // The sinks are attached right after creation, before Login or any other
                    // method is called.
                    EventSink.Advise(_api);
                }
                return _api;
            }
        }

        private static object Call(string name, params object[] args)
        {
            // Late-bound call by member name; the names must match the component's dispatch names,
            // and the arguments are passed in order.
            return Api.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, Api, args);
        }

        /// <summary>
        /// Convert.ToInt32 turns a null return into 0 and throws when the value is not numeric.
        /// </summary>
        public static int Login(string id, string password) => Convert.ToInt32(Call("Login", id, password));

        public static int LineJoin(string siteName) => Convert.ToInt32(Call("LineJoin", siteName));

        public static void SetMyInfo() => Call("SetMyInfo");

        public static void FindPasswdEx() => Call("FindPasswdEx");

        public static void HelpEx() => Call("HelpEx");

        public static int SendSMS(string callee, string message) => Convert.ToInt32(Call("SendSMS", callee, message));

        /// <summary>
        /// Routes one event of the component by its name: a name holding "CID" is an incoming call
        /// whose first text argument is the caller's number; a name holding "Err" or "Fail" is an
        /// error; any other event is written to the info log with its arguments.
        /// </summary>
        private static void Raise(string eventName, object[] args)
        {
            var upper = eventName.ToUpper();
            // Checked before the error test, so a name that holds both "CID" and "ERR" still
            // counts as an incoming call.
            if (upper.Contains("CID"))
            {
                // The first string argument wins. Example: (1, "01012341234") gives "01012341234";
                // with no string argument all arguments are joined with spaces, and with no
                // arguments at all the result is an empty string.
                KtCallManagerCIDEvent?.Invoke(args.OfType<string>().FirstOrDefault() ?? string.Join(" ", args));
                return;
            }

            // Example: event "LoginFail" with arguments 405 and "x" gives "LoginFail(405, x)",
            // which goes to the error log.
            var message = $"{eventName}({string.Join(", ", args)})";
            if (upper.Contains("ERR") || upper.Contains("FAIL"))
                KtCallManagerErrorLogEvent?.Invoke(message);
            else
                KtCallManagerInfoLogEvent?.Invoke(message);
        }

        /// <summary>The start of the component's IDispatch, to reach its type library.</summary>
        [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IDispatchTypeInfo
        {
            /// <summary>
            /// Declaration order sets the vtable slots after IUnknown, so these two must stay first
            /// and in this order; later IDispatch methods are left out because none is called.
            /// </summary>
            void GetTypeInfoCount(out uint count);
            void GetTypeInfo(uint index, int lcid, out ITypeInfo typeInfo);
        }

        /// <summary>
        /// IDispatch's vtable under an own IID, implemented by the sink so the component can call
        /// its events; public because COM only reaches public interfaces.
        /// </summary>
        [ComImport, Guid("5B6E9F3C-3A3B-4C1E-9E1D-7B8F2C4D6A01"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IEventDispatch
        {
            /// <summary>
            /// PreserveSig returns each HRESULT as an int instead of throwing, and the order must
            /// follow IDispatch's vtable.
            /// </summary>
            [PreserveSig] int GetTypeInfoCount(out uint count);
            [PreserveSig] int GetTypeInfo(uint index, int lcid, out IntPtr typeInfo);
            [PreserveSig] int GetIDsOfNames(ref Guid riid, IntPtr names, uint count, int lcid, IntPtr dispIds);
            [PreserveSig] int Invoke(int dispId, ref Guid riid, int lcid, ushort flags, ref DISPPARAMS parameters, IntPtr result, IntPtr excepInfo, IntPtr argErr);
        }

        /// <summary>
        /// One sink per event interface of the component; the names of the called events are read
        /// from the component's type library.
        /// </summary>
        private sealed class EventSink : IEventDispatch, ICustomQueryInterface
        {
            /// <summary>
            /// The same IID that IDispatchTypeInfo uses.
            /// </summary>
            private static readonly Guid IID_IDispatch = new Guid("00020400-0000-0000-C000-000000000046");
            private readonly Guid _iid;
            private readonly ITypeInfo _typeInfo;

            private EventSink(Guid iid, ITypeInfo typeInfo)
            {
                _iid = iid;
                _typeInfo = typeInfo;
            }

            public static void Advise(object api)
            {
                // May be null; sinks are still attached, but events are then named only by their
                // dispatch id.
                var typeLib = GetTypeLib(api);
                ((IConnectionPointContainer)api).EnumConnectionPoints(out var points);
                var point = new IConnectionPoint[1];
                // Next returns 0 (S_OK) only while it fetched a point; any other value ends the
                // loop.
                while (points.Next(1, point, IntPtr.Zero) == 0)
                {
                    point[0].GetConnectionInterface(out var iid);
                    ITypeInfo typeInfo = null;
                    typeLib?.GetTypeInfoOfGuid(ref iid, out typeInfo);
                    // The connection cookie is discarded, so the sinks stay attached as long as
                    // the component lives.
                    point[0].Advise(new EventSink(iid, typeInfo), out _);
                }
            }

            private static ITypeLib GetTypeLib(object api)
            {
                // Index 0 is the dispatch interface's own type info; its containing library also
                // describes the event interfaces.
                try
                {
                    ((IDispatchTypeInfo)api).GetTypeInfo(0, 0, out var typeInfo);
                    typeInfo.GetContainingTypeLib(out var typeLib, out _);
                    return typeLib;
                }
                catch (Exception)
                {
                    // A component without type information still gets created, only with numeric
                    // event names.
                    return null;
                }
            }

            public CustomQueryInterfaceResult GetInterface(ref Guid iid, out IntPtr ppv)
            {
                // The component asks for its event IID or for IDispatch; both get the
                // IEventDispatch vtable, which has IDispatch's layout.
                if (iid == _iid || iid == IID_IDispatch)
                {
                    // Ignore mode keeps this request from re-entering GetInterface.
                    ppv = Marshal.GetComInterfaceForObject(this, typeof(IEventDispatch), CustomQueryInterfaceMode.Ignore);
                    return CustomQueryInterfaceResult.Handled;
                }
                // NotHandled lets the runtime answer IUnknown and every other interface in the
                // usual way.
                ppv = IntPtr.Zero;
                return CustomQueryInterfaceResult.NotHandled;
            }

            public int GetTypeInfoCount(out uint count)
            {
                // Reports no type info, so the component has to call by dispatch id.
                count = 0;
                return 0;
            }

            public int GetTypeInfo(uint index, int lcid, out IntPtr typeInfo)
            {
                typeInfo = IntPtr.Zero;
                return unchecked((int)0x80004001); // E_NOTIMPL
            }

            public int GetIDsOfNames(ref Guid riid, IntPtr names, uint count, int lcid, IntPtr dispIds)
            {
                return unchecked((int)0x80004001);
            }

            public int Invoke(int dispId, ref Guid riid, int lcid, ushort flags, ref DISPPARAMS parameters, IntPtr result, IntPtr excepInfo, IntPtr argErr)
            {
                // Example: dispId 3 with no type library gives "Event3", which Raise sends to the
                // info log.
                var eventName = $"Event{dispId}";
                if (_typeInfo != null)
                {
                    var names = new string[1];
                    // For a dispatch interface the member id is the dispatch id; when no name is
                    // found the default stays.
                    _typeInfo.GetNames(dispId, names, 1, out var found);
                    if (found > 0)
                        eventName = names[0];
                }

                // DISPPARAMS holds the arguments last to first.
                var args = parameters.cArgs > 0 ? Marshal.GetObjectsForNativeVariants(parameters.rgvarg, parameters.cArgs) : new object[0];
                Array.Reverse(args);
                Raise(eventName, args);
                // Returns 0 (S_OK) to the component once the event has been routed.
                return 0;
            }
        }
    }
}
