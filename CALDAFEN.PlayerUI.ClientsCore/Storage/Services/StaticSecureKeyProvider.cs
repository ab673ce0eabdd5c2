using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Storage.Services
{
    /// <summary>
    /// Proveedor de claves seguras. 
    /// </summary>
    public class StaticSecureKeyProvider : ISecureKeyProvider
    {
        private readonly string _key;
        /// <summary>
        /// Se utiliza una clave secreta predeterminada
        /// </summary>
        public StaticSecureKeyProvider()
        {
            // The parameterless constructor always uses this fixed value, so every instance built
            // this way yields the same key bytes.
            _key = "REPLACE_WITH_32_BYTE_SECRET_KEY_VALUE";
        }
        /// <summary>
        /// Se obtiene la clave reicibida
        /// </summary>
        /// <param name="key"></param>
        public StaticSecureKeyProvider(string key)
        {
            _key = key;
        }
        /// <inheritdoc/>
        public byte[] GetKey()
        {
            // The key is the UTF-8 bytes of the string cut to at most 32 bytes; a shorter string
            // gives a shorter array, and a multi-byte character at byte 32 is split.
            var keyBytes = Encoding.UTF8.GetBytes(_key);
            return keyBytes.Take(32).ToArray();
        }
        /// <inheritdoc/>
        public Task<byte[]> GetKeyAsync()
        {
            var keyBytes = Encoding.UTF8.GetBytes(_key);
            return Task.FromResult(keyBytes.Take(32).ToArray());
        }
        /// <inheritdoc/>
        public string GetKeyValue()
        {
            // Returns the full string, not the 32-byte truncation that GetKey applies.
            return _key;
        }
        /// <inheritdoc/>
        public Task<string> GetKeyValueAsync()
        {
            return Task.FromResult(_key);
        }
    }
}
