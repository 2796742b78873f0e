/// <summary>
/// Byte keys for encryption data entries, plus two encryption modes with DatagramEncryption valued
/// 10.
/// </summary>
public static class EncryptionDataParameters
{
    public const byte Mode = 0;

    public const byte Secret1 = 1;

    public const byte Secret2 = 2;
}

public enum EncryptionMode
{
    PayloadEncryption,
    DatagramEncryption = 10
}
