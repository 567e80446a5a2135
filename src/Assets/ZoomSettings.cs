/*
 * Resets the zoom model's shared classification state when the class is first used, and turns zoom
 * values into text through a ZoomModel.
 */
using PowerShellSE;

namespace Assets
{
    internal static class ZoomSettings
    {
        internal static int InitializationFlag;

        /// <summary>
        /// Runs once, before the first use of ZoomSettings; StaticInitState moves to 2 and then to
        /// 3 as each shared field is cleared.
        /// </summary>
        static ZoomSettings()
        {
            ZoomModel.ClassificationTypeRegistry = null;
            ZoomModel.StaticInitState = 2;
            ZoomModel.ClassificationFormatMap = null;
            ZoomModel.StaticInitState = 3;
        }

        internal sealed class ZoomFormatter
        {
            public ZoomModel model;

            /// <summary>
            /// model must be assigned before Invoke is called, or the call throws.
            /// </summary>
            internal string Invoke(double zoom)
            {
                return model.ZoomToString(zoom);
            }
        }
    }
}
