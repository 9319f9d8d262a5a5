using System;

namespace Normevio {
  /// <summary>
  /// An error of the link library, or an error code that the device answered with.
  /// </summary>
  public class FPException : Exception {
    public int ErrorCode { get; private set; }

    public FPException(FPLibError error) : base("Fiscal device link error: " + error) {
      ErrorCode = (int)error;
    }

    public FPException(int deviceErrorCode) : base("Fiscal device error " + deviceErrorCode.ToString("X2")) {
      ErrorCode = deviceErrorCode;
    }
  }
}
