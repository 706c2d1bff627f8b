/*
 * Selects branding images for a ProgramName from embedded resources: an icon for the program and a
 * logo image. The two methods are static and share no state, so they can be called in any order.
 */
namespace TUpdater.CommonLibrary.Customizer
{
    using System.Drawing;

    public class TUpdaterCustomizer
    {
        /// <summary>
        /// Every ProgramName member has its own case, so a null result comes only from a value
        /// outside the enum, such as an out-of-range integer cast. Note that KReaV4 maps to
        /// krea_icon while KRea maps to krea5_icon.
        /// </summary>
        public static Icon? GetIconForProgram(ProgramName forProgram)
        {
            Icon? icon = null;

            switch (forProgram)
            {
                case ProgramName.AMRetain:
                    icon = Properties.Resources.AMRetainIcon;
                    break;
                case ProgramName.KReaV4:
                    icon = Properties.Resources.krea_icon;
                    break;
                case ProgramName.KRea:
                    icon = Properties.Resources.krea5_icon;
                    break;
                case ProgramName.FoXta:
                    icon = Properties.Resources.foxta_icon;
                    break;
                case ProgramName.FoXtaV5:
                    icon = Properties.Resources.icone_foxta_v5;
                    break;
                case ProgramName.Talren:
                    icon = Properties.Resources.talren_icon;
                    break;
                case ProgramName.Scage:
                    icon = Properties.Resources.scage;
                    break;
                case ProgramName.Slake:
                    icon = Properties.Resources.slake;
                    break;
                case ProgramName.AM2017:
                    icon = Properties.Resources.am2017_icon;
                    break;
            }

            return icon;
        }

        /// <summary>
        /// Only AMRetain and AM2017 get their own logo. Every other value, including out-of-range
        /// ones, falls through to the shared LogoTS image.
        /// </summary>
        public static Bitmap? GetLogoForProgram(ProgramName forProgram)
        {
            Bitmap? bitmap = null;

            if (forProgram == ProgramName.AMRetain)
            {
                bitmap = Properties.Resources.logosTSetAM;
            }
            else if (forProgram == ProgramName.AM2017)
            {
                bitmap = Properties.Resources.LogoPriroNor;
            }
            else
            {
                bitmap = Properties.Resources.LogoTS;
            }

            return bitmap;
        }
    }
}
