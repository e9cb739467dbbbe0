using UnityEngine;

public class SaveGameWriter
{
}
