/*
 * Null-tolerant helpers that turn MelvetiaSpectrumParas into its storage string and back, and
 * clone it.
 */
using Elnotra.Model;


namespace Elnotra.Common
{
    public class MelvetiaSpectrumParasConver
    {
        public static string ToDsString(MelvetiaSpectrumParas spectrumParas)
        {
            if(spectrumParas == null)
            {
                // Null input gives null rather than an empty string.
                return null;
            }
            return spectrumParas.ToDsString();
        }

        public static MelvetiaSpectrumParas ToParameter(string strPara)
        {
            if (string.IsNullOrEmpty(strPara))
            {
                return null;
            }
            MelvetiaSpectrumParas spectrumParas = new MelvetiaSpectrumParas(strPara);
            // Text that parses to an empty parameter set is reported as null, the same as empty
            // input.
            if (spectrumParas.IsEmpty)
            {
                return null;
            }
            return spectrumParas;
        }
        public static MelvetiaSpectrumParas CopyTo(MelvetiaSpectrumParas para)
        {
            if(para == null)
            {
                return null;
            }
            return para.Clone();
        }
    }
}
