namespace KwlInbetriebnahme.Generic
{
    /// <summary>
    /// Result of KwlDataset.CheckSerialForKnownDataset
    /// </summary>
    public enum KwlDatasetError_e
    {
        ERROR_NONE,
        ERROR_SERIAL,
        ERROR_DATASET_NOT_FOUND
    }
}
