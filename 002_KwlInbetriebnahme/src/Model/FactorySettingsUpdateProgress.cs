/*
 * Progress report for a factory-settings upload: the current stage and a range with its value, all
 * plain public fields with no change notification.
 */
namespace KwlInbetriebnahme.Model
{
    public enum FactorySettingsUpdateState
    {
        UPLOADING_DATA = 0,
        SAVING_SETTINGS,
        RESTORING_DEFAULT,
        RESTARTING_DEVICE
    }

    /// <summary>
    /// What Model.UploadFactorySettings reports to OnFactoryDatasetUploadProgressChange.
    /// </summary>
    public class FactorySettingsUpdateProgress
    {
        public class ProgressRange
        {
            public int Minimum;
            public int Maximum;
            public int Value;
        }

        /// <summary>
        /// Created with the report, so a reporter only fills in its three numbers.
        /// </summary>
        public ProgressRange Progress = new ProgressRange();

        public FactorySettingsUpdateState State;
    }
}
