// The start: builds the scene for an atlas and two matrix files (the sample ones by default),
// runs the player's frames until the intro is over and the network has faded in, then prints
// what the user sees.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        var data = Path.Combine(AppContext.BaseDirectory, "Data");
        var atlas = args.Length > 0 ? Enum.Parse<Segmentation.SegmentationAtlas>(args[0]) : Segmentation.SegmentationAtlas.HOS;
        var connectivity = args.Length > 1 ? args[1] : Path.Combine(data, "connectivity.txt");
        var reference = args.Length > 2 ? args[2] : Path.Combine(data, "reference.txt");
        ConnectomeScene.Build(atlas, File.ReadAllText(connectivity), File.ReadAllText(reference), File.ReadAllText(Path.Combine(data, "intro.txt")));

        while (!ApplicationManager.IsDoneDisplayingIntro) Engine.Frame();
        var fadeIn = ConnectomeManager.Atlas.Size * Connectivity.networkStartDelay / Time.deltaTime + 2;
        for (var i = 0; i < fadeIn; i++) Engine.Frame();

        Console.WriteLine(ConnectomeManager.Brain.name);
        foreach (var segment in ConnectomeManager.Segments) Console.WriteLine("  " + segment.name);
        Console.WriteLine("Graphs: " + ConnectomeManager.Graphs.Count);
        var parameters = ConnectomeManager.ConnectivityParameters;
        Console.WriteLine($"Connectivity: minimum {parameters.Minimum}, maximum {parameters.Maximum}, average {parameters.Average:F3}, connections {parameters.NConnections}");
        var light = ConnectomeManager.ConnectomeLight;
        Console.WriteLine($"Connectome light: intensity {light.intensity:F3}, range {light.range:F3}, colour {light.color}");
    }
}
