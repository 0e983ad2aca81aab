using UnityEngine;

namespace DebugStuff
{
public class ConsoleToGUI : MonoBehaviour {
    
    /// <summary>
    /// Static, so all instances share one log.
    /// </summary>
    static string myLog = string.Empty;
    private string output;
    private string stack;

     
    void OnEnable ()
    {
    	Application.logMessageReceived += new Application.LogCallback(Log);
    }

    void OnDisable ()
    {
    	// A new delegate still unsubscribes, because delegates compare by target and method.
    	Application.logMessageReceived -=  new Application.LogCallback(Log);
    }
    public void Log(string logString, string stackTrace, LogType type)
    {
        //Update information
        output = logString;
        stack = stackTrace;
        //Append to our log variable
        myLog = output + "\n" + myLog;
        //Control the length of your string. This will allways write the last 4000 letters.
        if (myLog.Length > 5000)
        {
            myLog = myLog.Substring(0, 4000);
        }

        
    }

    void OnGUI()
    {          
        // Assigning the result back keeps edits typed into the box.
        myLog = GUI.TextArea( new Rect( 10, 140, 600, 600 ),myLog );  
    }


}
}
