namespace texManager
{
    /// <summary>
    /// Names the message texts in Ressourcen.resx for ResourceManager(typeof(texManager.Ressourcen)).
    /// </summary>
    internal class Ressourcen
    {
    }
}
