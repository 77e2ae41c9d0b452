namespace MiveZa.CodeGenerator
{
    /// <summary>
    /// Turns an object's XML into text through a template file.
    /// </summary>
    public interface IGenerator
    {
        string GenerateFromFile(string templatePath, string xml);
    }
}
