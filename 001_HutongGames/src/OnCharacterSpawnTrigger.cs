/*
 * Subscribes to SpawnPoint.OnCharacterSpawned and fires the event the first time the chosen
 * character spawns, then unsubscribes. OnDestroy also unsubscribes. Its nested CharacterType holds
 * only Father and Son.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Character spawned")]
public class OnCharacterSpawnTrigger : BaseTrigger
{
    public enum CharacterType { Father, Son }
    public OnCharacterSpawnTrigger.CharacterType Character;

    private void Awake()
    {
        SpawnPoint.OnCharacterSpawned += SpawnPoint_OnCharacterSpawned;
    }

    private void OnDestroy()
    {
        SpawnPoint.OnCharacterSpawned -= SpawnPoint_OnCharacterSpawned;
    }

    void SpawnPoint_OnCharacterSpawned(PlatformerController obj)
    {
        if ((Character == OnCharacterSpawnTrigger.CharacterType.Father && obj.IsFather()) || 
            (Character == OnCharacterSpawnTrigger.CharacterType.Son && obj.IsSon()))
        {
            Activate();
            SpawnPoint.OnCharacterSpawned -= SpawnPoint_OnCharacterSpawned;
        }
    }
}
