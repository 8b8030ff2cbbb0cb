/*
 * An empty class with no members. The imported namespaces are unused.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VoodooSauce
{
}
