// Stand-in for Amazon GameCircle's manager component, which would receive the service's messages; with no
// service it receives none.
using UnityEngine;

public class GameCircleManager : MonoBehaviour
{
}
