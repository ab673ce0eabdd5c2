namespace CALDAFEN.PlayerUI.ClientsCore.Storage.Models
{
    /// <summary>
    /// Configuración de almacenamiento local encriptado.
    /// </summary>
    public class SecureLocalStorageConfig
    {
        /// <summary>
        /// Llave estática para encriptar/desencriptar los datos del LocalStorage.
        /// </summary>
        public string StaticEncryptionKey { get; set; } = "REPLACE_WITH_LOCAL_STORAGE_ENCRYPTION_KEY";

    }
}
