/*
 * An empty MonoBehaviour that holds no state and runs no callbacks.
 */
using UnityEngine;

public class RankManager : MonoBehaviour
{
}
