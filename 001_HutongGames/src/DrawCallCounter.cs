/*
 * Stores draw-call, batched-call and triangle counts as strings set from outside, and parses them
 * back to ints for callers such as HUDFPS. Start loops forever, writing the loaded level name into
 * the TextMesh every 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class DrawCallCounter : MonoBehaviour
{
    public static DrawCallCounter instance { get; private set; }

    string drawCalls;
    string batched;
    string triangles;

    void Awake()
    {
        instance = this;
    }

    public void GetData(out int _drawCalls, out int _batched, out int _tris)
    {
        // TryParse writes 0 when the string is null or not a number.
        int.TryParse(drawCalls, out _drawCalls);
        int.TryParse(batched, out _batched);
        int.TryParse(triangles, out _tris);
    }


    public void SetTris(string _tris)
    {
        triangles = _tris;
    }

    public void SetDrawCalls(string _drawCalls)
    {
        drawCalls = _drawCalls;
    }

    public void SetBatchedDrawCalls(string _batched)
    {
        batched = _batched;
    }

    void UpdateText()
    {
        GetComponent<TextMesh>().text = Application.loadedLevelName;
    }

    IEnumerator Start()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            UpdateText();
        }
    }
}
