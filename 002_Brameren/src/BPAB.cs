/*
 * Binds the generic TSAB bundle loader to BPAssetBundleType and BPAssetBundleSettings.
 */
using TSAssetBundle;

public class BPAB : TSAB<BPAssetBundleType, BPAssetBundleSettings>
{
}
