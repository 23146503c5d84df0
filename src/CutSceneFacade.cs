using DeepThought;

/// <summary>
/// Registered at start-up; nothing calls it yet.
/// </summary>
public class CutSceneFacade : TreeItem {
	
}
