/// <summary>
/// Renders a text into a texture for the blit rules that write text; the rules carry where and
/// how the text is drawn.
/// </summary>
public class TextToTexture
{
    [System.Serializable]
    public class TextRenderDefinition
    {
    }

    [System.Serializable]
    public class TextRenderPosition
    {
    }
}
