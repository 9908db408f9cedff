using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, on the scene the example loads, driven as the example drives it.</summary>
public class JobTests
{
    private readonly generator gen;
    private readonly interfaceManager im;

    public JobTests()
    {
        Scene.Load();
        Camera.main.GetComponent<generator>().nbIterations = 20;
        gen = Camera.main.GetComponent<generator>();
        im = Camera.main.GetComponent<interfaceManager>();
    }

    private static void Frames(float seconds)
    {
        for (float t = 0; t < seconds; t += 1 / 30f)
            Engine.Frame(1 / 30f);
    }

    /// <summary>Frames until the running render has been shown.</summary>
    private void Rendered()
    {
        for (int i = 0; i < 1000 && !gen.currentTask.IsCompleted; i++)
        {
            System.Threading.Thread.Sleep(5);
            Engine.Frame(1 / 30f);
        }
    }

    [Fact]
    public void J1_FirstFramesRenderTheViewColouredByTheGradient()
    {
        Program.Do("mouse 120 40");
        Program.Do("camera NewGradientKey");
        Frames(0.1f);
        Program.Do("mouse 520 40");
        Program.Do("camera NewGradientKey");
        Rendered();

        GameObject image = Engine.Objects.Last(o => o.name == "image(Clone)");
        Texture2D tex = image.GetComponent<SpriteRenderer>().sprite.texture;
        Assert.Equal((320, 180), (tex.width, tex.height));
        Color inside = tex.GetPixel(160, 90), outside = tex.GetPixel(0, 0);
        Color first = im.gradientKeys[0].color, last = im.gradientKeys[1].color;
        Assert.Equal(gen.colorRange.Evaluate(19 / 20f), inside);
        Assert.Equal(first, outside);
    }
}
