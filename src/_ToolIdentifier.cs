using UnityEngine;

public class _ToolIdentifier : MonoBehaviour {
    public int toolID;      // Start at 0 (ALWAYS)
    public int blockID;     // Start at 100 (ALWAYS)

    // Pos_1
    public int colorID;     // 100 - 200
    
    // Pos_2
    public int colorID_L;

    // Pos_3
    public int colorID_R;
    
    // Pos_4
    public int splitterID;
    public GameObject aSplitter;
    

    // For Off-Mixer Only
    public int splitterID2;
    public GameObject aSplitter2;

    
	// Use this for initialization
	void Start () {
	
	}
}
