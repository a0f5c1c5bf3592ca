/*
 * Decides whether a parameter mask is shown or hidden by evaluating one visibility dependency
 * against a connected device. CheckDependency takes one of two paths. If a nested Operation is
 * set, it reads a parameter's text value through the ParameterCrawler and compares it. Otherwise
 * it maps the Identifier string, optionally prefixed with an underscore to invert the result, to
 * one of the private device checks or to the service and OEM mode flags. Each private check reads
 * one or more parameters from HERMES.Interface.Device and turns a failed read into a fixed
 * fallback result, and the outcome is cached in State for GetDependencyInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace KwlInbetriebnahme.Generic
{
    /// <summary>
    /// One configured visibility rule: either an Operation on a single parameter value or a named
    /// Identifier check, with the last evaluation kept in State.
    /// </summary>
    [Serializable]
    public class ParameterVisibilityDependency
    {
        public int DeviceParameterAccessType { get; set; }
        /// <summary>
        /// When this is non-null it takes precedence completely, and Identifier is then ignored by
        /// CheckDependency.
        /// </summary>
        public Operation ParameterOperation { get; set; }
        /// <summary>
        /// Matched case-sensitively against the switch labels in CheckDependency; a leading
        /// underscore inverts the result, and any unrecognised name evaluates to true before
        /// inversion.
        /// </summary>
        public string Identifier { get; set; }
        
        /// <summary>
        /// Written by CheckDependency only when ParameterOperation or Identifier is non-null; if
        /// both are null, a call leaves the previous value untouched.
        /// </summary>
        public bool State { get; set; }

        /// <summary>
        /// decide if the masks is hide/show
        /// if an operation is set it decides, otherwise the Identifier decides which check is used
        /// </summary>
        /// <param name="crawler">crawler to get a variable</param>
        /// <param name="dev">device from the interface</param>
        /// <param name="IsServiceMode">if the servicemode is active it is true</param>
        /// <param name="IsOemMode">if the oem mode is active it is true</param>
        public void CheckDependency(ParameterCrawler crawler, HERMES.Interface.Device dev, bool IsServiceMode, bool IsOemMode)
        {
            // Every switch branch assigns this, so the initial false only matters as a
            // definite-assignment default.
            bool IsDependency = false;
            bool invert = false;

            // Working copy, so stripping the underscore prefix below never changes the Identifier
            // property that later calls and Equals rely on.
            string newIdentifer = Identifier;

            // The Operation path stores its result directly; the underscore inversion below
            // applies only to the Identifier path.
            if (ParameterOperation != null)
                State = ParameterOperation.ExecuteOperation(dev, crawler);
            else if (newIdentifer != null)
            {

                // Identifier must be non-empty here, because ElementAt(0) on an empty string
                // throws and this method does not catch it. Example: "_Knx" sets invert and
                // continues with "Knx".
                if (newIdentifer.ElementAt(0) == '_')
                {
                    invert = true;
                    // Only one leading underscore is removed, so "__Knx" becomes "_Knx", matches
                    // no case and falls to the default.
                    newIdentifer = newIdentifer.Remove(0, 1);
                }
                else
                    invert = false;

                // Case-sensitive exact match; "knx" would not hit "Knx" and would take the default
                // branch.
                switch (newIdentifer)
                {
                    case "TestTrue":
                        IsDependency = true;
                        break;

                    case "TestFalse":
                        IsDependency = false;
                        break;

                    // Behaves exactly like TestFalse; with the prefix, "_TestIdent" yields true.
                    case "TestIdent":
                        IsDependency = false;
                        break;

                    // True when the version built from parameters 2 and 3 is 127 or lower, and
                    // false when the device is null or a read fails.
                    case "VersionLowerThen130":
                        IsDependency = IstVersionAlt(dev);
                        break;

                    case "RaumFilterVorhanden":
                        IsDependency = IstRaumFilterVorhanden(dev);
                        break;

                    // On a failed read IstZeitprogrammAlt returns true, so this case becomes true
                    // and ZeitprogrammNeu becomes false.
                    case "ZeitprogrammAlt":
                        IsDependency = IstZeitprogrammAlt(dev);
                        break;

                    // Plain negation of the same check, so the two identifiers always give
                    // opposite results for the same device state.
                    case "ZeitprogrammNeu":
                        IsDependency = !IstZeitprogrammAlt(dev);
                        break;

                    case "IstFehlerAktiv":
                        IsDependency = IstFehlerAktiv(dev);
                        break;

                    case "IstHinweiseAktiv":
                        IsDependency = IstHinweiseAktiv(dev);
                        break;

                    // Depends only on the flag passed in; the device is not read.
                    case "NotServiceMode":
                        IsDependency = !IsServiceMode;
                        break;

                    case "FilterVerschmutzt":
                        IsDependency = IstFilterVerschmutzt(dev);
                        break;

                    case "AussenFilterVorhanden":
                        IsDependency = IstAussenFilterVorhanden(dev);
                        break;

                    // Short-circuit: when IstNachheizungVorhanden is true, IstPotFreiNachheizung
                    // is not called and its parameters are not read.
                    case "SolltemperaturVorgabe":
                        IsDependency = IstNachheizungVorhanden(dev) ? true : IstPotFreiNachheizung(dev);
                        break;

                    case "SoleEwt":
                        IsDependency = IstSoleEwtVorhanden(dev);
                        break;

                    case "LuftEwt":
                        IsDependency = IstLuftEwtVorhanden(dev);
                        break;

                    case "Nachheizung":
                        IsDependency = IstNachheizungVorhanden(dev);
                        break;

                    case "FilterUeberwachung":
                        IsDependency = IstFilterUeberwachungVorhanden(dev);
                        break;

                    // Sensor1 to Sensor4 read sub-indices 0 to 3 of the same parameter 250 through
                    // IstSensorVorhanden.
                    case "Sensor1":
                        IsDependency = IstSensorVorhanden(dev, 0);
                        break;

                    case "Sensor2":
                        IsDependency = IstSensorVorhanden(dev, 1);
                        break;

                    case "Sensor3":
                        IsDependency = IstSensorVorhanden(dev, 2);
                        break;

                    case "Sensor4":
                        IsDependency = IstSensorVorhanden(dev, 3);
                        break;

                    case "Zonenlueftung":
                        IsDependency = IstZonenLueftungVorhanden(dev);
                        break;

                    case "Knx":
                        IsDependency = IstKnxVorhanden(dev);
                        break;

                    case "EnOcean":
                        IsDependency = IstEnOceanVorhanden(dev);
                        break;

                    case "BdeKomfort":
                        IsDependency = IstBdeKomfortAktiv(dev);
                        break;

                    // With the || operator, service mode alone gives true and skips the device
                    // read entirely; the two following cases use the same pattern.
                    case "ServiceModeOrEnOceanEnabled":
                        IsDependency = IsServiceMode || IstEnOceanVorhanden(dev);
                        break;
                    case "ServiceModeOrZonenEnabled":
                        IsDependency = IsServiceMode || IstZonenLueftungVorhanden(dev);
                        break;
                    case "ServiceModeOrFilterueberwachung":
                        IsDependency = IsServiceMode || IstFilterUeberwachungVorhanden(dev);
                        break;

                    case "Modbus":
                        IsDependency = IstModbusAktiv(dev);
                        break;

                    case "KomfortBde":
                        IsDependency = IstKomfortBdeVorhanden(dev);
                        break;

                    // EnOceanDev1 to EnOceanDev8 map to sub-indices 0 to 7 of parameter 987, one
                    // lower than the number in the name.
                    case "EnOceanDev1":
                        IsDependency = IstEnOceanDeviceVorhanden(dev, 0);
                        break;
                    case "EnOceanDev2":
                        IsDependency = IstEnOceanDeviceVorhanden(dev, 1);
                        break;
                    case "EnOceanDev3":
                        IsDependency = IstEnOceanDeviceVorhanden(dev, 2);
                        break;
                    case "EnOceanDev4":
                        IsDependency = IstEnOceanDeviceVorhanden(dev, 3);
                        break;
                    case "EnOceanDev5":
                        IsDependency = IstEnOceanDeviceVorhanden(dev, 4);
                        break;
                    case "EnOceanDev6":
                        IsDependency = IstEnOceanDeviceVorhanden(dev, 5);
                        break;
                    case "EnOceanDev7":
                        IsDependency = IstEnOceanDeviceVorhanden(dev, 6);
                        break;
                    case "EnOceanDev8":
                        IsDependency = IstEnOceanDeviceVorhanden(dev, 7);
                        break;

                    // ServiceMode/NotServiceMode and OemMode/NotOemMode come from the caller's
                    // flags, so they change only when CheckDependency is called again with
                    // different arguments.
                    case "ServiceMode":
                        IsDependency = IsServiceMode;
                        break;

                    case "SensorOnNbe":
                        IsDependency = IstSensorOnNbe(dev);
                        break;

                    case "Duckkonstanz":
                        IsDependency = IstDruckkonstanzVorhanden(dev);
                        break;

                    // IstTypeWS170 returns false on a failed read, so a failed read makes this
                    // case true.
                    case "NotTypeWS170":
                        IsDependency = !IstTypeWS170(dev);
                        break;

                    case "OemMode":
                        IsDependency = IsOemMode;
                        break;
                    case "NotOemMode":
                        IsDependency = !IsOemMode;
                        break;

                    // Unknown names count as visible. A lone "_" becomes an empty string, lands
                    // here and is then inverted to false.
                    default:
                        IsDependency = true;
                        break;

                }
                // Example: for "_NotServiceMode" in service mode, IsDependency is false and State
                // becomes true.
                State = invert ? (!IsDependency) : IsDependency;
            }
                    
        }
        /// <summary>
        /// Equality considers Identifier only, so two dependencies with different Operation objects
        /// but the same (or both null) Identifier compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ParameterVisibilityDependency compareObj = obj as ParameterVisibilityDependency;
            if (compareObj != null)
            {
                bool same = true;

                // The &= accumulator starts at true, so the result is exactly the ObjectCompare
                // result for Identifier.
                same &= ObjectCompare(Identifier, compareObj.Identifier);

                return same;
            }
            else
                return false;
        }

        /// <summary>
        /// Null-aware equality. Two nulls are equal and one null is unequal; otherwise
        /// first.Equals(second) decides, which for strings is an ordinal, case-sensitive
        /// comparison.
        /// </summary>
        protected bool ObjectCompare(object first, object second)
        {
            if (first == null)
            {
                if (second == null)
                    return true;
                else
                    return false;
            }
            else
            {
                if (second == null)
                    return false;
                else if (first.Equals(second))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// returns the last evaluated state
        /// </summary>
        /// <returns></returns>
        public bool GetDependencyInfo()
        {
            // Returns the cached value without touching the device; it is stale until
            // CheckDependency runs again.
            return State;
        }

        /// <summary>
        /// if version is 1.27 or lower this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstVersionAlt(HERMES.Interface.Device dev)
        {
            // The version is only meaningful inside the try; a null device skips straight to the
            // final false.
            uint DevVersion = 0;
            if (dev != null)
            {
                try
                {
                    byte DevVersionMain = dev.Parameters[2].ReadFromDevice<byte>(0);
                    byte DevSubVersion = dev.Parameters[3].ReadFromDevice<byte>(0);

                    // Main version times 100 plus sub version. Example: main 1 and sub 27 give
                    // 127, which counts as old; main 1 and sub 30 give 130, which does not.
                    DevVersion = (uint)((DevVersionMain * 100) + DevSubVersion);

                    if (DevVersion > 127)
                        return false;
                    else
                        return true;

                }
                catch
                {
                    // A read failure counts as not old.
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// if the device is a serien1 device this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstZeitprogrammAlt(HERMES.Interface.Device dev)
        {
            // A null device skips the try and ends at the final return true.
            if (dev != null)
            {
                try
                {
                    // The untyped ReadFromDevice call comes before the typed read, as in
                    // IstHinweiseAktiv and IstFehlerAktiv; the other checks only do the typed
                    // read.
                    dev.Parameters[830].ReadFromDevice();
                    ushort ZpType = dev.Parameters[830].ReadFromDevice<ushort>(0);
                    uint DevVersion = 0;
                    byte DevVersionMain = dev.Parameters[2].ReadFromDevice<byte>(0);
                    byte DevSubVersion = dev.Parameters[3].ReadFromDevice<byte>(0);

                    DevVersion = (uint)((DevVersionMain * 100) + DevSubVersion);

                    // Type 1 gives true, types 2 and 3 and any unlisted value give false, and type
                    // 0 defers to the device version.
                    switch (ZpType)
                    {
                        case 1: return true;
                        case 2: return false;
                        case 3: return false;
                        // With type 0, a version above 127 gives false; otherwise the break falls
                        // through to the final return true. Example: 1.30 gives false, and 1.27
                        // gives true.
                        case 0:
                            DevVersion = (uint)((DevVersionMain * 100) + DevSubVersion);
                            if (DevVersion > 127)
                                return false;
                            break;
                        default: return false;
                    }
                }
                catch
                {

                }
            }
            // Reached by a null device, a thrown read or type 0 with version 127 or lower; all of
            // these report true.
            return true;
        }
        /// <summary>
        /// if the device has a note that is visible this check it true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstHinweiseAktiv(HERMES.Interface.Device dev)
        {
            // A null device or any failed read gives false.
            if (dev != null)
            {
                try
                {
                    dev.Parameters[521].ReadFromDevice();

                    uint note = dev.Parameters[521].ReadFromDevice<uint>(0);
                    // These four lines clear bits 0, 1, 3 and 4, so only the remaining bits count
                    // as an active note.
                    note &= uint.MaxValue & ~(1u << 0);
                    note &= uint.MaxValue & ~(1u << 1);
                    note &= uint.MaxValue & ~(1u << 3);
                    note &= uint.MaxValue & ~(1u << 4);

                    // Example: a raw value of 0x1B has only bits 0, 1, 3 and 4 set, masks to 0 and
                    // gives false; 0x04 keeps bit 2 and gives true.
                    if (note != 0)
                        return true;
                    else
                        return false;
                    
                }
                catch
                {

                }
            }
            // Shared fallback for a null device or a caught exception.
            return false;
        }
        /// <summary>
        /// if one of the active device points has a error this check id true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstFehlerAktiv(HERMES.Interface.Device dev)
        {
            // Like IstHinweiseAktiv, a null device or failed read gives false.
            if (dev != null)
            {
                try
                {
                    dev.Parameters[300].ReadFromDevice();

                    // Any non-zero byte at sub-index 0 counts as an error; no individual bits are
                    // masked.
                    byte error = dev.Parameters[300].ReadFromDevice<byte>(0);

                    if (error != 0)
                        return true;
                    else
                        return false;

                }
                catch
                {

                }
            }
            return false;
        }
        /// <summary>
        /// is true if a filter of the device is reported as dirty
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstFilterVerschmutzt(HERMES.Interface.Device dev)
        {
            // There is no null check here, so a null device throws inside the try and yields false
            // like any other failed read.
            try
            {
                ushort AussenFilter = dev.Parameters[239].ReadFromDevice<ushort>(0);
                ushort RaumFilter = dev.Parameters[232].ReadFromDevice<ushort>(0);

                byte Kette4 = dev.Parameters[243].ReadFromDevice<byte>(0);
                byte Kette5 = dev.Parameters[244].ReadFromDevice<byte>(0);
                byte Kette3 = dev.Parameters[242].ReadFromDevice<byte>(0);

                // All five parameters are read before any test, so a failure in any one of them
                // returns false even if an earlier value would already decide.
                if (Kette4 > 0)
                    return true;

                // Parameter 242, 243 or 244 only counts together with the related presence value:
                // 244 needs parameter 239 to be non-zero, and 242 needs parameter 232, the same
                // parameters that IstAussenFilterVorhanden and IstRaumFilterVorhanden test.
                // Example: 239 = 0 and 244 = 5 give false here.
                if (AussenFilter != 0 && Kette5 != 0)
                    return true;
                if (RaumFilter != 0 && Kette3 != 0)
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if sole ewt sensor is valid it is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstSoleEwtVorhanden(HERMES.Interface.Device dev)
        {
            try
            {
                // Non-zero byte at sub-index 0 means present; a null device or failed read gives
                // false through the catch.
                byte SoleEwtSensor = dev.Parameters[458].ReadFromDevice<byte>(0);

                if (SoleEwtSensor != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if air ewt is valid this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstLuftEwtVorhanden(HERMES.Interface.Device dev)
        {
            try
            {
                // Read as ushort, unlike the byte read in IstSoleEwtVorhanden; any non-zero value
                // gives true.
                ushort LuftEwtSensor = dev.Parameters[470].ReadFromDevice<ushort>(0);

                if (LuftEwtSensor != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if a second heater is present that is valid and unfrezzed this check it true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstNachheizungVorhanden(HERMES.Interface.Device dev)
        {
            try
            {
                // The same parameter decides both the Nachheizung case and the first half of
                // SolltemperaturVorgabe.
                ushort Nachheizung = dev.Parameters[950].ReadFromDevice<ushort>(0);

                if (Nachheizung != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Non-zero parameter 485 gives true, and a null device or failed read gives false; used by
        /// the "Duckkonstanz" identifier.
        /// </summary>
        private bool IstDruckkonstanzVorhanden(HERMES.Interface.Device dev)
        {
            try
            {
                ushort Druckkonstanz = dev.Parameters[485].ReadFromDevice<ushort>(0);

                if (Druckkonstanz != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if the device is a serie2 with a licens that alows filter monitoring this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstFilterUeberwachungVorhanden(HERMES.Interface.Device dev)
        {
            try
            {
                // Also reached through ServiceModeOrFilterueberwachung when not in service mode.
                ushort FilterUeberwachung = dev.Parameters[465].ReadFromDevice<ushort>(0);

                if (FilterUeberwachung != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if the device has get a at least one outher air filter port this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstAussenFilterVorhanden(HERMES.Interface.Device dev)
        {
            try
            {
                // Same parameter 239 that IstFilterVerschmutzt uses to decide whether 244 counts.
                ushort AussenFilter = dev.Parameters[239].ReadFromDevice<ushort>(0);

                if (AussenFilter != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if the device has get a at least one inner air filter port this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstRaumFilterVorhanden(HERMES.Interface.Device dev)
        {
            try
            {
                // Same parameter 232 that IstFilterVerschmutzt uses to decide whether 242 counts.
                ushort RaumFilter = dev.Parameters[232].ReadFromDevice<ushort>(0);

                if (RaumFilter != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if the device got at least one zone installed this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstZonenLueftungVorhanden(HERMES.Interface.Device dev)
        {
            try
            {
                // Read as a byte; any non-zero count gives true.
                byte zones = dev.Parameters[961].ReadFromDevice<byte>(0);

                if (zones != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if bde is in comfort mode this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstBdeKomfortAktiv(HERMES.Interface.Device dev)
        {
            try
            {
                // Reads the same parameter 830 as IstZeitprogrammAlt and IstKomfortBdeVorhanden;
                // here any non-zero value gives true, so BdeKomfort and KomfortBde give the same
                // result.
                ushort bdeMode = dev.Parameters[830].ReadFromDevice<ushort>(0);

                if (bdeMode != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if the device has the modbus licens and is active this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstModbusAktiv(HERMES.Interface.Device dev)
        {
            try
            {
                // Non-zero parameter 832 gives true; failures give false.
                ushort Modbus = dev.Parameters[832].ReadFromDevice<ushort>(0);

                if (Modbus != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if the device has the knx licens and is active this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstKnxVorhanden(HERMES.Interface.Device dev)
        {
            try
            {
                // Non-zero parameter 750 gives true; failures give false.
                ushort Knx = dev.Parameters[750].ReadFromDevice<ushort>(0);

                if (Knx != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if the device has the enocen licens and is activ this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstEnOceanVorhanden(HERMES.Interface.Device dev)
        {
            try
            {
                // Also reached through ServiceModeOrEnOceanEnabled when not in service mode.
                ushort EnOcean = dev.Parameters[980].ReadFromDevice<ushort>(0);

                if (EnOcean != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// if device mode is set to bmk comfort this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstKomfortBdeVorhanden(HERMES.Interface.Device dev)
        {
            try
            {
                // Identical test to IstBdeKomfortAktiv: parameter 830, sub-index 0, non-zero.
                ushort bdeMode = dev.Parameters[830].ReadFromDevice<ushort>(0);

                if (bdeMode != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if a enocean device is active this check ist true
        /// </summary>
        /// <param name="dev"></param>
        /// <param name="SubId"></param>
        /// <returns></returns>
        private bool IstEnOceanDeviceVorhanden(HERMES.Interface.Device dev, ushort SubId)
        {
            try
            {
                // SubId selects the slot; the value is read as a 32-bit uint, and any non-zero
                // value means the slot is in use.
                uint EnOceanDev = dev.Parameters[987].ReadFromDevice<uint>(SubId);

                if (EnOceanDev != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// SubId selects one of the sensor slots of parameter 250; a non-zero ushort means present,
        /// and failures give false.
        /// </summary>
        private bool IstSensorVorhanden(HERMES.Interface.Device dev, ushort SubId)
        {
            try
            {
                ushort Sensor = dev.Parameters[250].ReadFromDevice<ushort>(SubId);

                if (Sensor != 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// check if nbe 2.0 is present
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstSensorOnNbe(HERMES.Interface.Device dev)
        {
            try
            {
                // Only the exact value 2 gives true; 1, 3 or any other value gives false.
                ushort sensorVersion = dev.Parameters[1015].ReadFromDevice<ushort>(0);

                if (sensorVersion == 2)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// check if the device is a ws170
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstTypeWS170(HERMES.Interface.Device dev)
        {
            try
            {
                // Any non-zero code at parameter 93 counts as the type, and zero or a failed read
                // does not.
                ushort deviceCode = dev.Parameters[93].ReadFromDevice<ushort>(0);

                if (deviceCode == 0)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// if the device is not a ws170 and preheater mode is setup for potfunction this check is true
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        private bool IstPotFreiNachheizung(HERMES.Interface.Device dev)
        {
            // This check runs before the try and cannot throw out, because IstTypeWS170 catches
            // its own failures.
            if (IstTypeWS170(dev))
                return false;
            try
            {
                // Only the exact value 4 gives true. Example: 3 gives false, 4 gives true.
                ushort function = dev.Parameters[524].ReadFromDevice<ushort>(0);

                if (function != 4)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Data-driven alternative to the Identifier checks. It compares the text that
        /// ParameterCrawler.RawValue returns for ParaId and ParaSubId, and it compares values only
        /// in the crawler's text form.
        /// </summary>
        public class Operation
        {
            /// <summary>
            /// wich parameter is tested
            /// </summary>
            public ushort ParaId { get; set; }
            /// <summary>
            /// which of this parameter
            /// </summary>
            public ushort ParaSubId { get; set; }
            /// <summary>
            /// HasValue = mach it true if the value 'Value' is valid
            /// HasNotValue = same
            /// IsZero = is ture if the value of the parameter is 0
            /// IsNotZero = same
            /// IsLower = is true if the paras value is lower than Value
            /// IsGreater = same
            /// </summary>
            public string OperationInstruction { get; set; }
            /// <summary>
            /// compaere the two values
            /// </summary>
            public string Value { get; set; }

            /// <summary>
            /// check the parameter state with several checks
            /// </summary>
            /// <param name="dev"></param>
            /// <param name="crawler"></param>
            /// <returns></returns>
            public bool ExecuteOperation(HERMES.Interface.Device dev, ParameterCrawler crawler)
            {

                // The device is used only as a null gate; the values themselves come from the
                // crawler, and a null device always gives false.
                if (dev != null)
                {
                    try
                    {
                        // Matching is case-sensitive, and an instruction that matches no case
                        // breaks out and returns false.
                        switch(OperationInstruction)
                        {
                            case "IsNotZero":
                                // A null result throws at Contains; the catch below then turns it
                                // into false.
                                string rawValue = crawler.RawValue(ParaId, ParaSubId, false);
                                if (rawValue.Contains("0x"))
                                    rawValue = rawValue.Remove(0, 2);

                                uint rawValueHex;
                                // Both parse results are kept, because a value can be meaningful
                                // in either form. A failed parse leaves the out value 0. Example:
                                // "0x1A" becomes "1A", the hex parse gives 26 and the float parse
                                // fails, so the value counts as non-zero.
                                uint.TryParse(rawValue, System.Globalization.NumberStyles.HexNumber, null, out rawValueHex);

                                float rawValueFloat;
                                float.TryParse(rawValue, out rawValueFloat);
                                

                                // Example: "0.5" fails the hex parse (0) but gives float 0.5, so
                                // it returns true; "12" succeeds in both parses, as 18 and 12.
                                if (rawValue != null && rawValueFloat != 0)
                                    return true;

                                if (rawValue != null && rawValueHex != 0)
                                    return true;

                                break;
                            case "IsZero":
                                // Same prefix stripping as IsNotZero, so both cases parse
                                // identical text.
                                string rawValueLoc = crawler.RawValue(ParaId, ParaSubId, false);
                                if (rawValueLoc.Contains("0x"))
                                    rawValueLoc = rawValueLoc.Remove(0, 2);

                                uint rawValueHexLoc;
                                uint.TryParse(rawValueLoc, System.Globalization.NumberStyles.HexNumber, null, out rawValueHexLoc);

                                float rawValueFloatLoc;
                                float.TryParse(rawValueLoc, out rawValueFloatLoc);
                                // Zero in both parses, as IsNotZero checks them: hex text such as
                                // "0x1A" fails the float parse but is not zero.
                                if (rawValueLoc != null && rawValueFloatLoc == 0 && rawValueHexLoc == 0)
                                    return true;
                                break;
                            case "HasValue":
                                // Only a float parse is done here, so hex text such as "0x2"
                                // parses to 0 rather than 2.
                                string rawValueFloatMn = crawler.RawValue(ParaId, ParaSubId, false);
                                float rawValueFloatMinus;
                                float.TryParse(rawValueFloatMn, out rawValueFloatMinus);

                                // Both failed parses yield 0, so a Value that is not a number
                                // matches any raw value that also fails to parse or is 0. Example:
                                // Value "2" and raw "2.0" both give 2, which returns true.
                                float valueFloatMinus; float.TryParse(this.Value, out valueFloatMinus);
                                if (valueFloatMinus == rawValueFloatMinus)
                                    return true;
                                
                                break;
                            case "HasNotValue":
                                string rawValueFloatMn2 = crawler.RawValue(ParaId, ParaSubId, false);
                                float rawValueFloatMinus2;
                                float.TryParse(rawValueFloatMn2, out rawValueFloatMinus2);

                                float valueFloatMinus2; float.TryParse(this.Value, out valueFloatMinus2);
                                if (valueFloatMinus2 != rawValueFloatMinus2)
                                    return true;

                                break;
                            // Strict comparison; equal values give false. Example: raw "19.5" and
                            // Value "20" give true.
                            case "IsLower":
                                string rawValueFloatLo = crawler.RawValue(ParaId, ParaSubId, false);
                                float valueFloatLowerMinus; float.TryParse(this.Value, out valueFloatLowerMinus);
                                float rawValueFloatLowerMinus; float.TryParse(rawValueFloatLo, out rawValueFloatLowerMinus);
                                if (rawValueFloatLowerMinus < valueFloatLowerMinus)
                                    return true;
                                break;
                            // Strict comparison; raw "20" against Value "20" gives false.
                            case "IsGreater":
                                string rawValueFloatGr = crawler.RawValue(ParaId, ParaSubId, false);
                                float valueFloatGreaterMinus; float.TryParse(this.Value, out valueFloatGreaterMinus);
                                float rawValueFloatGreaterMinus; float.TryParse(rawValueFloatGr, out rawValueFloatGreaterMinus);
                                if (rawValueFloatGreaterMinus > valueFloatGreaterMinus)
                                    return true;
                                break;
                        }
                        
                    }
                    catch (Exception)
                    { }
                }
                // Covers a null device, an unknown instruction, a failed comparison and any caught
                // exception.
                return false;

            }
        }
    }
}
