// Plain stand-in for the Unity engine, not Unity's code: the project's tag and layer settings (in a
// Unity project, ProjectSettings/TagManager.asset), read by LayerMask and GameObject.tag.
namespace UnityEngine
{
    static class ProjectSettings
    {
        /// <summary>Index is the layer number: Unity's built-in layers, then the game's own.</summary>
        internal static readonly string[] Layers =
            { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", "Television", "Insect", "Vent" };

        internal static readonly string[] Tags =
            { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController", "Interact", "Stone", "Metal" };
    }
}
