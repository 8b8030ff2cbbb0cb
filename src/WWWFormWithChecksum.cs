/*
 * A data holder for two strings, urlParams and action, with no behavior.
 */
using UnityEngine;

public class WWWFormWithChecksum
{
    public string urlParams;
    public string action;
}
