namespace KwlInbetriebnahme.Model
{
    /// <summary>
    /// The steps of the commissioning / maintenance wizard, in the order OK walks through them.
    /// </summary>
    public enum InbetriebnahmeViewState
    {
        InbetriebnahmeViewState_Auswahl = 0,
        InbetriebnahmeViewState_Projekt,
        InbetriebnahmeViewState_Planer,
        InbetriebnahmeViewState_Installateur,
        InbetriebnahmeViewState_Kunde,
        InbetriebnahmeViewState_Notizen
    }

    /// <summary>
    /// The value of an old-format schedule segment that is being edited.
    /// </summary>
    public enum ZpOldSelectedElementType
    {
        StartZeitSeg1 = 0,
        StartZeitSeg2,
        StartZeitSeg3,
        StartZeitSeg4,
        EndZeitSeg1,
        EndZeitSeg2,
        EndZeitSeg3,
        EndZeitSeg4,
        LuftstufeSeg1,
        LuftstufeSeg2,
        LuftstufeSeg3,
        LuftstufeSeg4
    }

    /// <summary>
    /// The chart styles of the old-format schedule.
    /// </summary>
    public enum ZpOldDisplayStyle
    {
        ZpDisplayStyleNormal = 0,
        ZpDisplayStyleZone1,
        ZpDisplayStyleZone2,
        ZpDisplayStyleZoneSensor
    }

    /// <summary>
    /// The measurement type of an EnOcean device, one per nibble of its type byte.
    /// </summary>
    public enum EnOceanDeviceType_e
    {
        ENOCEAN_DEVICE_UNKNOWN0 = 0,
        ENOCEAN_DEVICE_TASTER,
        ENOCEAN_DEVICE_TEMPERATUR,
        ENOCEAN_DEVICE_RF,
        ENOCEAN_DEVICE_CO2,
        ENOCEAN_DEVICE_VOC,
        ENOCEAN_DEVICE_UNKNOWN6
    }

    /// <summary>
    /// The type of a wired sensor (parameter 251).
    /// </summary>
    public enum SensorTyp_e
    {
        SENSOR_TYP_CO2 = 0,
        SENSOR_TYP_RF,
        SENSOR_TYP_VOC,
        SENSOR_TYP_DIGITAL
    }

    /// <summary>
    /// The room a wired sensor is named after (parameter 255).
    /// </summary>
    public enum SensorBenennung_e
    {
        SENSOR_1 = 0,
        SENSOR_2,
        SENSOR_3,
        SENSOR_4,
        SENSOR_BAD,
        SENSOR_WC,
        SENSOR_KINDERZIMMER,
        SENSOR_KUECHE,
        SENSOR_SCHLAFZIMMER,
        SENSOR_WOHNZIMMER,
        SENSOR_ZONE1,
        SENSOR_ZONE2
    }
}
