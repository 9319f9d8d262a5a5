/*
 * Defines four integer enums for change, payment, alignment and library result codes, each value
 * set explicitly.
 */
namespace Normevio
{
    public enum FPChangeType
    {
        Cash = 0,
        SameAsPayment = 1,
        ForeignCurrency = 2
    }

    /// <summary>
    /// Error codes start at 256, leaving 0 alone as SUCCESS; 264 and 268 are unused, and
    /// WRONG_ZFP_PASS stands apart at 511.
    /// </summary>
    public enum FPLibError
    {
        SUCCESS = 0,
        UNDEFINED = 256,
        BAD_INPUT_DATA = 257,
        TIMEOUT = 258,
        NACK = 259,
        CRC = 260,
        BAD_RECEIPT = 261,
        BAD_RESPONSE = 262,
        RETRIED = 263,
        NO_PRINTER = 265,
        PRINTER_BUSY = 266,
        NBL_NOT_SAME = 267,
        BUSY_TIMEOUT = 269,
        UNKNOWN_DEVICE = 270,
        PORT_NOT_OPEN = 271,
        PAPER_EMPTY = 272,
        WRONG_ZFP_PASS = 511
    }

    public enum FPPaymentType
    {
        Cash = 0,
        Card = 1,
        Cheque = 2,
        Coupon = 3,
        ForeignCurrency = 4
    }

    public enum FPTextAlign
    {
        Center = 0,
        Right = 1,
        Left = 2
    }
}
