/*
 * Shows an integer through a MultipleSprite, starting at zero on Awake, and SetNumber updates both
 * the value and the sprite.
 */
using UnityEngine;
using Evdanix;

public class Number : MonoBehaviour
{
    public MultipleSprite numberSprite;
    public int number { get; protected set; }
    void Awake()
    {
        SetNumber(0);
    }
    public void SetNumber(int number_)
    {
        number = number_;
        numberSprite.SetSprite(number);
    }
}
