/*
 * A single digit image: SetNumber stores the value and uses it as the MultipleImage index, and
 * Awake starts it at 0.
 */
using UnityEngine;
using Evdanix;

public class UINumber : MonoBehaviour
{
    public MultipleImage numberImage;

    //-------------------------

    public int number { get; protected set; }

    //----------------------------

    private void Awake()
    {
        SetNumber(0);
    }

    public void SetNumber(int number_)
    {
        number = number_;

        numberImage.SetImage(number);
    }
}
