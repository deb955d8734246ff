/*
 * Two enumerations, each numbered from zero in declaration order with explicit values.
 */
namespace MelroNia
{
    public enum AssetType
    {
        Resource = 0,
        AssetBundle = 1,
    }

    public enum EZAssetBundleName
    {
        XlsxBytes = 0,
        ItemIcon = 1,
        UIPrefab = 2,
    }
}
