/*
 * Encrypts and decrypts strings asynchronously: a string goes in and a string comes out.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

public interface IEncryptionService
{
    Task<string> Encrypt(string value);

    Task<string> Decrypt(string value);
}
