  
/// <summary>
/// Values 0 and 10 are fixed numbers, so the gap must stay; a new mode needs an unused explicit
/// value.
/// </summary>
public enum EncryptionMode
{  
    /// <summary>  
    /// This mode uses classic PayloadEncryption to encrypt Evens, Responses (only if you need to encrypt operation.Parameters) and optionally the OperationResponse.Data.  
    /// </summary>  
    PayloadEncryption = 0,  
  
    /// <summary>  
    /// [NOT YET IMPLEMENTED] This mode encrypts complete datagrams (UDP) or frames (TCP protocol). This encryption mode is not yet ready for use.  
    /// </summary>  
    DatagramEncryption = 10  
  
}
