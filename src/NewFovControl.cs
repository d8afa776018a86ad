/*
 * FovControl unchanged, except that Unity adds a Camera wherever it is attached.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.Camera))]
public class NewFovControl : FovControl
{
}
