/*
 * Adds nothing of its own; all behaviour comes from EscapeKeyProcess.
 */
using UnityEngine;

public class UITouchBlock : EscapeKeyProcess
{
}
