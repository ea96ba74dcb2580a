/*
 * An empty abstract MonoBehaviour that view components can derive from.
 */
using UnityEngine;

public abstract class BaseView : MonoBehaviour
{
}
