/*
 * Enumerates content kinds numbered 0 to 17 in declaration order, with NULL pinned to 18, the next
 * value after IPAddress.
 */
namespace FMReaderRO
{
    public enum ContType
    {
        ImageBytes,
        DecimalPoint,
        ZReportOrEventNumber,
        TaxPerc,
        HEX,
        MoneyHEX,
        QtyHEX,
        HHMM,
        CurrencyRate,
        INT,
        PASSWORD,
        DATE,
        DATE2,
        DATE3,
        DATE3HHMM,
        BOOL,
        ASCII,
        IPAddress,
        NULL = 18
    }
}
