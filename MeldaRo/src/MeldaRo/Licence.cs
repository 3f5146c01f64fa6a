using PelbeNor;

namespace MeldaRo
{
    /// <summary>
    /// The licensed features, as the connected device reports them.
    /// </summary>
    public static class Licence
    {
        public static bool SupportBarcode
        {
            get { return DFS400.CheckLicence(MainForm.Instance.DeviceHandle, LicenceFeature.Barcode); }
        }
    }
}
