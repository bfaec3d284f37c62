/*
 * Declares a contract for objects that flash once or until stopped, exposing their flash material.
 */
using UnityEngine;

public interface IFlashable
{
    Material GetFlashMaterial();
    void FlashOneShot();
    void StartIndefiniteFlash();
    void StopIndefiniteFlash();
    bool IsFlashing();
}
