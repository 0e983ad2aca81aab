// Stand-ins for the asset-store beam effect scripts BeamParam and BeamWave: they only hold the values
// that src/ sets and reads; nothing is drawn.
using UnityEngine;

public class BeamParam : MonoBehaviour
{
    public Color BeamColor = Color.white;
    public bool bEnd;
}

public class BeamWave : MonoBehaviour
{
    public Color col = Color.white;
}
