/*
 * Connects Crestron control-system signals to a TV object (G_TV), which is configured from module
 * parameters and used to list, launch and close apps. LogosSimplSharpInitialize creates the TV
 * object and LogosSplusInitialize builds and registers every input, output and parameter and
 * attaches the push and change handlers. FunctionMain then waits for initialisation, hooks the
 * result callback, initialises the TV connection and publishes its registration state once. Button
 * presses and serial changes call into G_TV. Results come back asynchronously through
 * ONCOMMANDRESULT as pulses and a feedback string, while GETAPPS copies the app list into up to 50
 * title and icon outputs.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;

namespace UserModule_SONY_TV_APP_LAUNCHER__ZENVATIX__V2_00
{
    /// <summary>
    /// Holds one module instance's signals and its single TV object; every handler reads and writes
    /// these shared fields.
    /// </summary>
    public class UserModuleClass_SONY_TV_APP_LAUNCHER__ZENVATIX__V2_00 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        DigitalInput TERMINATEAPPS;
        DigitalInput GETAPPS;
        InOutArray<DigitalInput> SETAPP;
        StringInput SETCUSTOMAPPURI__DOLLAR__;
        DigitalOutput ISREGISTERED;
        DigitalOutput REQUESTOK;
        DigitalOutput REQUESTFAILED;
        AnalogOutput APPCOUNT__POUND__;
        StringOutput REQUESTFEEDBACK__DOLLAR__;
        InOutArray<StringOutput> APPTITLE__DOLLAR__;
        InOutArray<StringOutput> APPICONURI__DOLLAR__;
        StringParameter TVADDRESS;
        UShortParameter TVPORT;
        StringParameter LICENCEKEY;
        StringParameter PRESHAREDKEY;
        Zenvatix.SimplSharp.Sony.SonyTV G_TV;
        
        /// <summary>
        /// Each constant is a signal's position within its own signal list. Analog and serial
        /// outputs share one numbering, so APPCOUNT takes 0, REQUESTFEEDBACK 1, titles 2 to 51 and
        /// icon URIs 52 to 101.
        /// </summary>
        const uint TERMINATEAPPS__DigitalInput__ = 0;
        const uint GETAPPS__DigitalInput__ = 1;
        const uint SETAPP__DigitalInput__ = 2;
        const uint SETCUSTOMAPPURI__DOLLAR____AnalogSerialInput__ = 0;
        const uint ISREGISTERED__DigitalOutput__ = 0;
        const uint REQUESTOK__DigitalOutput__ = 1;
        const uint REQUESTFAILED__DigitalOutput__ = 2;
        const uint APPCOUNT__POUND____AnalogSerialOutput__ = 0;
        const uint REQUESTFEEDBACK__DOLLAR____AnalogSerialOutput__ = 1;
        const uint APPTITLE__DOLLAR____AnalogSerialOutput__ = 2;
        const uint APPICONURI__DOLLAR____AnalogSerialOutput__ = 52;
        /// <summary>
        /// Parameter positions 10 to 13 are passed to the parameter objects built in
        /// LogosSplusInitialize and read in FunctionMain.
        /// </summary>
        const uint TVADDRESS__Parameter__ = 10;
        const uint TVPORT__Parameter__ = 11;
        const uint LICENCEKEY__Parameter__ = 12;
        const uint PRESHAREDKEY__Parameter__ = 13;
        /// <summary>
        /// Declares no fields, so the module keeps nothing in non-volatile memory; the instance is
        /// still created and assigned to NVRAM during initialisation.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {  }
            
            
        }
        
        SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Wraps the platform event so its boolean results come back as 1 or 0, the integer truth
        /// values the rest of the module tests with Functions.TestForTrue.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() : base() {}
            public void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; } 
            public int Set() { return base.Set() ? 1 : 0; }
            public int Wait( int timeOutInMs ){ return base.Wait( timeOutInMs ) ? 1 : 0; } 
        }
        
        /// <summary>
        /// Same bool-to-integer adaptation for the mutex wait result.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() : base() {}
            public void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; } 
        }
        
        /// <summary>
        /// Maps the TV's registration state onto ISREGISTERED. Only an IsRegistered() result of
        /// exactly 1 drives it high; any other value drives it low. It is called only from
        /// FunctionMain, so the output reflects the state right after Initialise and is not
        /// refreshed by anything else here.
        /// </summary>
        void SETREGISTERED (  SplusExecutionContext __context__ ) 
            { 
            CrestronString VTFTVUNIT;
            VTFTVUNIT  = new CrestronString( 100, this );
            
            
            __context__.SourceCodeLine = 147;
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt (G_TV.IsRegistered() == 1))  ) ) 
                { 
                __context__.SourceCodeLine = 149;
                ISREGISTERED  .Value = (ushort) ( 1 ) ; 
                } 
            
            else 
                { 
                __context__.SourceCodeLine = 152;
                ISREGISTERED  .Value = (ushort) ( 0 ) ; 
                } 
            
            
            }
            
        /// <summary>
        /// Asks the TV for its app list, publishes the count, then copies each app's title and icon
        /// URI into the matching 1-based output pair. The loop runs from 1 to the count with step
        /// 1, and the TV is indexed one lower. For example, a count of 3 writes outputs 1 to 3 from
        /// TV entries 0 to 2, and a count of 0 fails the first test and writes nothing.
        /// </summary>
        object GETAPPS_OnPush_0 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
                ushort APPINDEX = 0;
                
                CrestronString APPTITLEbuf;
                CrestronString APPICONbuf;
                // Staging buffers with capacities of 50 and 200 characters; each value passes
                // through them before reaching its output.
                APPTITLEbuf  = new CrestronString( 50, this );
                APPICONbuf  = new CrestronString( 200, this );
                
                
                __context__.SourceCodeLine = 169;
                // GetApps runs before AppCount is read, so the count and the per-index lookups
                // below refer to the freshly requested list.
                G_TV . GetApps ( ) ; 
                __context__.SourceCodeLine = 171;
                APPCOUNT__POUND__  .Value = (ushort) ( G_TV.AppCount() ) ; 
                __context__.SourceCodeLine = 173;
                ushort __FN0__ = (ushort) ( 1 ) ;
                // The upper bound is read back from the output just set, which holds the AppCount
                // value cast to ushort.
                ushort __FN1__ = (ushort) ( APPCOUNT__POUND__  .Value ) ;
                int __FN2__ = (int) ( 1) ;
                for ( APPINDEX  = __FN0__; __FN2__ > 0  ? APPINDEX  >= __FN0__ && APPINDEX  <= __FN1__ : APPINDEX  <= __FN0__ && APPINDEX  >= __FN1__; APPINDEX  += (ushort)__FN2__ ) 
                    { 
                    __context__.SourceCodeLine = 175;
                    APPTITLEbuf . UpdateValue ( G_TV . GetAppTitle ( (ushort)( (APPINDEX - 1) ) ) + "" ) ; 
                    __context__.SourceCodeLine = 176;
                    APPTITLE__DOLLAR__ [ APPINDEX]  . UpdateValue ( APPTITLEbuf  ) ; 
                    __context__.SourceCodeLine = 178;
                    APPICONbuf . UpdateValue ( G_TV . GetAppIcon ( (ushort)( (APPINDEX - 1) ) ) + "" ) ; 
                    __context__.SourceCodeLine = 179;
                    APPICONURI__DOLLAR__ [ APPINDEX]  . UpdateValue ( APPICONbuf  ) ; 
                    __context__.SourceCodeLine = 173;
                    } 
                
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
            }
            
        /// <summary>
        /// Forwards a TERMINATEAPPS press to the TV object; the outcome is reported later through
        /// ONCOMMANDRESULT.
        /// </summary>
        object TERMINATEAPPS_OnPush_1 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
                __context__.SourceCodeLine = 187;
                G_TV . TerminateApps ( ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
            }
            
        /// <summary>
        /// Launches the app whose button was pressed. The array index is 1-based, and SetActiveApp
        /// takes the same 0-based index GETAPPS used, so pressing SETAPP[4] calls SetActiveApp(3).
        /// That is the app whose title GETAPPS wrote to APPTITLE[4].
        /// </summary>
        object SETAPP_OnPush_2 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
                ushort __SPLS_TMPVAR__SENDINDEX__V1__ = 0;
                
                
                __context__.SourceCodeLine = 194;
                // GetLastModifiedArrayIndex identifies which of the 50 inputs sharing this handler
                // caused the event.
                __SPLS_TMPVAR__SENDINDEX__V1__ = (ushort) ( Functions.GetLastModifiedArrayIndex( args ) ) ; 
                __context__.SourceCodeLine = 196;
                G_TV . SetActiveApp ( (ushort)( (__SPLS_TMPVAR__SENDINDEX__V1__ - 1) ) ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
            }
            
        /// <summary>
        /// Each change to the custom URI string (capacity 200) is sent to the TV as a custom app
        /// request, using the whole current input value.
        /// </summary>
        object SETCUSTOMAPPURI__DOLLAR___OnChange_3 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
                __context__.SourceCodeLine = 201;
                G_TV . SetCustomApp ( SETCUSTOMAPPURI__DOLLAR__ .ToString() ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( args ); }
            return this;
            
            }
            
        /// <summary>
        /// Callback the TV object invokes with a message and a result code. A code of exactly 1
        /// pulses REQUESTOK, and any other value, including 0, pulses REQUESTFAILED.
        /// Functions.Pulse takes hundredths of a second, so each pulse lasts half a second. The
        /// message is then written to REQUESTFEEDBACK whatever the outcome. Unlike the signal
        /// handlers, it has no catch block, so exceptions are not passed to ObjectCatchHandler.
        /// </summary>
        public void ONCOMMANDRESULT ( SimplSharpString MSG , ushort RESULT ) 
            { 
            try
            {
                // The callback arrives on a thread started outside the signal system, so it uses
                // the delegate-specific context start rather than SplusThreadStartCode.
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 207;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt (RESULT == 1))  ) ) 
                    { 
                    __context__.SourceCodeLine = 209;
                    Functions.Pulse ( 50, REQUESTOK ) ; 
                    } 
                
                else 
                    { 
                    __context__.SourceCodeLine = 213;
                    Functions.Pulse ( 50, REQUESTFAILED ) ; 
                    } 
                
                __context__.SourceCodeLine = 216;
                REQUESTFEEDBACK__DOLLAR__  .UpdateValue ( MSG  .ToString() ) ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
            }
            
        /// <summary>
        /// Startup sequence whose order matters. Parameters and signals are only used after
        /// WaitForInitializationComplete returns. The result callback is attached before
        /// Initialise, so any result Initialise reports through CommandResult already has a
        /// handler. Registration is read only after Initialise has been given the address, port and
        /// both keys.
        /// </summary>
        public override object FunctionMain (  object __obj__ ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusFunctionMainStartCode();
                
                
                __context__.SourceCodeLine = 230;
                WaitForInitializationComplete ( ) ; 
                __context__.SourceCodeLine = 231;
                G_TV . CommandResult = new Zenvatix.SimplSharp.Sony.SonyTV.CommandResultDelegate( ONCOMMANDRESULT ) ; 
                __context__.SourceCodeLine = 233;
                // TVPORT is cast to ushort, and the three string parameters are converted to
                // SimplSharpString for the library call.
                G_TV . Initialise ( TVADDRESS.ToSimplSharpString(), (ushort)( TVPORT.Value ), LICENCEKEY.ToSimplSharpString(), PRESHAREDKEY.ToSimplSharpString() ) ; 
                __context__.SourceCodeLine = 234;
                SETREGISTERED (  __context__  ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( ); }
            return __obj__;
            
            }
            
        
        /// <summary>
        /// Builds every signal object with its position and adds it to the framework's lookup
        /// lists. Handlers are attached only after all signals exist, so no handler can fire
        /// against a null field.
        /// </summary>
        public override void LogosSplusInitialize()
        {
            SocketInfo __socketinfo__ = new SocketInfo( 1, this );
            InitialParametersClass.ResolveHostName = __socketinfo__.ResolveHostName;
            _SplusNVRAM = new SplusNVRAM( this );
            
            TERMINATEAPPS = new Crestron.Logos.SplusObjects.DigitalInput( TERMINATEAPPS__DigitalInput__, this );
            m_DigitalInputList.Add( TERMINATEAPPS__DigitalInput__, TERMINATEAPPS );
            
            GETAPPS = new Crestron.Logos.SplusObjects.DigitalInput( GETAPPS__DigitalInput__, this );
            m_DigitalInputList.Add( GETAPPS__DigitalInput__, GETAPPS );
            
            // InOutArray is 1-based, so each loop fills slots i+1 from 1 to 50 while the signal
            // positions run from the base constant upward. SETAPP inputs pass the base as a second
            // argument, grouping all 50 under one array.
            SETAPP = new InOutArray<DigitalInput>( 50, this );
            for( uint i = 0; i < 50; i++ )
            {
                SETAPP[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( SETAPP__DigitalInput__ + i, SETAPP__DigitalInput__, this );
                m_DigitalInputList.Add( SETAPP__DigitalInput__ + i, SETAPP[i+1] );
            }
            
            ISREGISTERED = new Crestron.Logos.SplusObjects.DigitalOutput( ISREGISTERED__DigitalOutput__, this );
            m_DigitalOutputList.Add( ISREGISTERED__DigitalOutput__, ISREGISTERED );
            
            REQUESTOK = new Crestron.Logos.SplusObjects.DigitalOutput( REQUESTOK__DigitalOutput__, this );
            m_DigitalOutputList.Add( REQUESTOK__DigitalOutput__, REQUESTOK );
            
            REQUESTFAILED = new Crestron.Logos.SplusObjects.DigitalOutput( REQUESTFAILED__DigitalOutput__, this );
            m_DigitalOutputList.Add( REQUESTFAILED__DigitalOutput__, REQUESTFAILED );
            
            APPCOUNT__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( APPCOUNT__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( APPCOUNT__POUND____AnalogSerialOutput__, APPCOUNT__POUND__ );
            
            // The custom URI input holds at most 200 characters.
            SETCUSTOMAPPURI__DOLLAR__ = new Crestron.Logos.SplusObjects.StringInput( SETCUSTOMAPPURI__DOLLAR____AnalogSerialInput__, 200, this );
            m_StringInputList.Add( SETCUSTOMAPPURI__DOLLAR____AnalogSerialInput__, SETCUSTOMAPPURI__DOLLAR__ );
            
            REQUESTFEEDBACK__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( REQUESTFEEDBACK__DOLLAR____AnalogSerialOutput__, this );
            m_StringOutputList.Add( REQUESTFEEDBACK__DOLLAR____AnalogSerialOutput__, REQUESTFEEDBACK__DOLLAR__ );
            
            APPTITLE__DOLLAR__ = new InOutArray<StringOutput>( 50, this );
            for( uint i = 0; i < 50; i++ )
            {
                APPTITLE__DOLLAR__[i+1] = new Crestron.Logos.SplusObjects.StringOutput( APPTITLE__DOLLAR____AnalogSerialOutput__ + i, this );
                m_StringOutputList.Add( APPTITLE__DOLLAR____AnalogSerialOutput__ + i, APPTITLE__DOLLAR__[i+1] );
            }
            
            APPICONURI__DOLLAR__ = new InOutArray<StringOutput>( 50, this );
            for( uint i = 0; i < 50; i++ )
            {
                APPICONURI__DOLLAR__[i+1] = new Crestron.Logos.SplusObjects.StringOutput( APPICONURI__DOLLAR____AnalogSerialOutput__ + i, this );
                m_StringOutputList.Add( APPICONURI__DOLLAR____AnalogSerialOutput__ + i, APPICONURI__DOLLAR__[i+1] );
            }
            
            TVPORT = new UShortParameter( TVPORT__Parameter__, this );
            m_ParameterList.Add( TVPORT__Parameter__, TVPORT );
            
            TVADDRESS = new Crestron.Logos.SplusObjects.StringParameter( TVADDRESS__Parameter__, this );
            m_ParameterList.Add( TVADDRESS__Parameter__, TVADDRESS );
            
            LICENCEKEY = new Crestron.Logos.SplusObjects.StringParameter( LICENCEKEY__Parameter__, this );
            m_ParameterList.Add( LICENCEKEY__Parameter__, LICENCEKEY );
            
            PRESHAREDKEY = new Crestron.Logos.SplusObjects.StringParameter( PRESHAREDKEY__Parameter__, this );
            m_ParameterList.Add( PRESHAREDKEY__Parameter__, PRESHAREDKEY );
            
            // All 50 SETAPP inputs share one handler, which tells them apart through
            // GetLastModifiedArrayIndex. The second argument of each wrapper is false.
            GETAPPS.OnDigitalPush.Add( new InputChangeHandlerWrapper( GETAPPS_OnPush_0, false ) );
            TERMINATEAPPS.OnDigitalPush.Add( new InputChangeHandlerWrapper( TERMINATEAPPS_OnPush_1, false ) );
            for( uint i = 0; i < 50; i++ )
                SETAPP[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( SETAPP_OnPush_2, false ) );
                
            SETCUSTOMAPPURI__DOLLAR__.OnSerialChange.Add( new InputChangeHandlerWrapper( SETCUSTOMAPPURI__DOLLAR___OnChange_3, false ) );
            
            // Registers the empty NVRAM structure with the framework; with no fields it persists
            // nothing.
            _SplusNVRAM.PopulateCustomAttributeList( true );
            
            NVRAM = _SplusNVRAM;
            
        }
        
        public override void LogosSimplSharpInitialize()
        {
            // Creates the single TV object that every handler and FunctionMain dereference.
            G_TV = new Zenvatix.SimplSharp.Sony.SonyTV ();
            
            
        }
        
        public UserModuleClass_SONY_TV_APP_LAUNCHER__ZENVATIX__V2_00 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
        // User defined function IsNull
            public int IsNull (  object obj ) 
            { 
            
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( obj == null ))  ) ) 
                {
                return 1 ; 
                }
            else
                {
                return 0; 
                }
            
            }
            
        
    }
    
}
