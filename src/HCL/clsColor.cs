using System.Drawing;

namespace HCL
{
    /// <summary>
    /// Rain colour tables used by the image writers of cRaster. Each mode has ascending rain
    /// thresholds in mm; a value takes the colour of the highest threshold it reaches, and a value
    /// below the first threshold has no colour (Color.Empty).
    /// </summary>
    class clsColor
    {
        public enum SettingMode { RAIN, KikaRAIN_MODE, eng_rader }

        static readonly double[] dblRAIN = { 0.1, 1, 5, 10, 20, 30, 50 };
        static readonly Color[] colRAIN = { Color.FromArgb(190, 230, 255), Color.FromArgb(0, 160, 255), Color.FromArgb(0, 200, 0), Color.FromArgb(255, 230, 0), Color.FromArgb(255, 140, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(150, 0, 180) };

        static readonly double[] dblKikaRAIN = { 0.5, 2, 5, 10, 25, 50 };
        static readonly Color[] colKikaRAIN = { Color.FromArgb(150, 210, 255), Color.FromArgb(0, 110, 255), Color.FromArgb(0, 180, 80), Color.FromArgb(250, 220, 0), Color.FromArgb(255, 60, 0), Color.FromArgb(180, 0, 120) };

        static readonly double[] dblEngRader = { 1, 4, 8, 16, 32, 64 };
        static readonly Color[] colEngRader = { Color.FromArgb(0, 255, 255), Color.FromArgb(0, 0, 255), Color.FromArgb(0, 255, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(255, 0, 255) };

        public static Color GetColor(SettingMode mode, double dblValue)
        {
            double[] dblLimits = dblRAIN;
            Color[] colors = colRAIN;
            if (mode == SettingMode.KikaRAIN_MODE)
            {
                dblLimits = dblKikaRAIN;
                colors = colKikaRAIN;
            }
            else if (mode == SettingMode.eng_rader)
            {
                dblLimits = dblEngRader;
                colors = colEngRader;
            }

            Color colValue = Color.Empty;
            for (int i = 0; i < dblLimits.Length && dblValue >= dblLimits[i]; i++)
            {
                colValue = colors[i];
            }
            return colValue;
        }
    }
}
