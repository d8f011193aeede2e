using UnityEngine;

/// <summary>
/// The ad pages' scroll view on the side stories view; StoriesView only looks it up.
/// </summary>
public class PageView : MonoBehaviour
{
}
