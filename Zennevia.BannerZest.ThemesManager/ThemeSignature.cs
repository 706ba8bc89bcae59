/*
 * Serializable wrapper for the encrypted hash that Signature writes and reads.
 */
namespace Zennevia.Bannerzest.ThemesManager
{    
    [System.Serializable]
    public class ThemeSignature
    {
        public ThemeSignature()
        {
        }
        
        public string Signature { get; set; }

    }
}
