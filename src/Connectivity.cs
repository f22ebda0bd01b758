using UnityEngine;
using BrainConnectivityLeap;
using System.Globalization;

/// <summary>
/// A Unity Monobehavior that defines the behavior of the brain connectivity
/// network. The behavior is mostly confine to reading data from files and
/// passing them on to connectome manager and creating a network based on that.
/// </summary>
public class Connectivity : MonoBehaviour
{
    #region VARIABLES
    
    /// <summary>
    /// Delay factor that defines how much delay we need for each consecutive graph
    /// render.
    /// </summary>
    public static float networkStartDelay = 0.1f;
    
    /// <summary>
    /// A reference to the text file that records the connectivity data.
    /// </summary>
    public TextAsset  connectivityFile;
    
    /// <summary>
    /// A placeholder reference to the text file that records the connectivity
    /// data.
    /// </summary>
    public TextAsset  referenceConnectivityFile;
    
    /// <summary>
    /// A reference to the game object which is spawned as a connection in our
    /// network.
    /// </summary>
    public Graph      connectivityGraph;

    /// <summary>
    /// For filtering purposes!
    /// </summary>
    [Range(0f, 50f)]
    public float connectionThreshold = 5f;

    #endregion
    
    #region MONOBEHAVIOR
    
    /// <summary>
    /// Unity's built in Monobehavior Start method. We are only reading files here
    /// and creating a network.
    /// </summary>
    private void Start()
    {
        // read the files
        ConnectomeManager.ConnectivityParameters        = ReadConnectivityFile(connectivityFile);
        // Both matrices must be filled before drawing, since each graph reads the same cell from
        // both.
        ConnectomeManager.ReferenceConnectivityParameters = ReadConnectivityFile(referenceConnectivityFile);
      
        DrawConnectivityNetwork();
    }
    
    #endregion
    
    #region FUNCTIONS
    
    /// <summary>
    /// Reads from a connectivity file and extracts the values into
    /// `ConnectivityParameters` which contains necessary information about the
    /// network's properties.
    /// </summary>
    /// <returns>The connectivity parameters that contains information about the
    /// network it resides in.</returns>
    /// <param name="file">The reference to the text file.</param>
    private ConnectivityParameters ReadConnectivityFile(TextAsset file)
    {
        var connectivityParameters = new ConnectivityParameters();
        var totalStrength = 0f;
        
        // Expects at least Atlas.Size rows of space-separated numbers; an extra space yields an
        // empty token that float.Parse rejects. Numbers are read with a decimal point whatever the
        // culture.
        var rows = file.text.Split('\n');
        for (var i = 0; i < ConnectomeManager.Atlas.Size; i++)
        {
            var rowConnections = rows[i].Split(' ');
            // Only the upper triangle, diagonal included, is read and mirrored, so the matrix is
            // symmetric and values below the diagonal in the file are ignored.
            for (var j = i; j < ConnectomeManager.Atlas.Size; j++)
            {
                connectivityParameters.Matrix[i, j] = float.Parse(rowConnections[j], CultureInfo.InvariantCulture);
                connectivityParameters.Matrix[j, i] = float.Parse(rowConnections[j], CultureInfo.InvariantCulture);
                
                // only count for the ones that have values over the threshold
                if (connectivityParameters.Matrix[i, j] > connectionThreshold)
                {
                    // Update minimum value
                    if (connectivityParameters.Matrix[i, j] < connectivityParameters.Minimum)
                    {
                        connectivityParameters.Minimum = connectivityParameters.Matrix[i, j];
                    }
                    
                    // Update maximum value
                    if (connectivityParameters.Matrix[i, j] > connectivityParameters.Maximum)
                    {
                        connectivityParameters.Maximum = connectivityParameters.Matrix[i, j];
                    }
                    
                    // Add connection value
                    totalStrength += connectivityParameters.Matrix[i, j];
                    // Each pair counts once; if no value exceeds the threshold this stays 0 and
                    // the average below is 0/0, which is NaN.
                    connectivityParameters.NConnections += 1;                    
                }      
            }
        }
        
        // Update average value  
        connectivityParameters.Average = totalStrength / connectivityParameters.NConnections;
        
        return connectivityParameters;
    }
    
    /// <summary>
    /// Draws the entire connectivity network.
    /// </summary>
    private void DrawConnectivityNetwork()
    {
        // Draw connectivity network
        for (var i = 0; i < ConnectomeManager.Atlas.Size; i++)
        {
            // Same upper-triangle walk as the reader, giving at most one graph per pair.
            for (var j = i; j < ConnectomeManager.Atlas.Size; j++)
            {
                var connection          = ConnectomeManager.ConnectivityParameters.Matrix[i, j];
                var referenceConnection = ConnectomeManager.ReferenceConnectivityParameters.Matrix[i, j];
                
                var maxConnection = Mathf.Max(connection, referenceConnection);
                // A pair is drawn when either network exceeds the threshold, so a link present
                // only in the reference still appears.
                if (maxConnection > connectionThreshold)
                {
                    var sourcePosition = ConnectomeManager.Segments[i].Position;
                    
                    // Identify Direction
                    var graphOrientation = ConnectomeManager.Segments[j].Position - ConnectomeManager.Segments[i].Position;
                    var graphRotation = Quaternion.LookRotation(graphOrientation);
                    
                    // Instantiate a new graph                    
                    var graph = Instantiate(connectivityGraph, sourcePosition, graphRotation) as Graph;

                    // Set properties
                    graph.Source                = ConnectomeManager.Segments[i];
                    // Instantiate has already run Graph.Awake, but Graph.Start runs later, so
                    // these values are in place when it sizes and colours the stream.
                    graph.Drain                 = ConnectomeManager.Segments[j];
                    graph.Connection            = connection;
                    graph.ReferenceConnection   = referenceConnection;
                        
                    // Set graph animation
                    graph.Particles.startDelay = i * networkStartDelay;
                    
                    // Parented to the source segment so the stream moves and turns with it.
                    graph.transform.parent = ConnectomeManager.Segments[i].transform;
                    graph.Source.Graphs.Add(graph);
                    // When i equals j the same graph is added twice to one segment.
                    graph.Drain.Graphs.Add(graph);
                }
            }
        }
    }
    
    #endregion
}
