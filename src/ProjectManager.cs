using UnityEngine;

/// <summary>
/// The project's identity as the services know it.
/// </summary>
public class ProjectManager
{
    private static ProjectManager _instance;

    public string GameId { get; private set; }

    public static ProjectManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ProjectManager();
            _instance.GameId = Application.identifier;
        }
        return _instance;
    }
}
