/*
 * Codes are explicit and have gaps, so declaration order means nothing: SDInit is 12 though listed
 * after Logo, and EMPTY is 255, the byte maximum.
 */
namespace FMReaderRO
{
    public enum FMrecordCode
    {
        Production = 0,
        Fiscalization = 1,
        FiscalizationHeader = 2,
        Zreport = 4,
        RamReset = 5,
        VatRates = 6,
        DecimalPointChange = 7,
        SoftwareReset = 8,
        BatteryReset = 9,
        HeaderChange = 16,
        OwnerVatNumberChange = 17,
        Logo = 18,
        SDInit = 12,
        SDChange = 13,
        EMPTY = 255
    }
}
