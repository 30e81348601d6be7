/*
 * Computes a keyed HMAC over a buffer and returns the hash bytes.
 */
namespace OathNet
{
	public interface IHMACAlgorithm
	{
		byte[] ComputeHash(byte[] key, byte[] buffer);
	}
}
