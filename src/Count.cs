/*
 * Keeps a quantity of at least 1 shown in an InputField, raised by add and lowered by Reduce;
 * typed text never changes the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Count : MonoBehaviour
{
  
    public InputField num;

    int count = 1;

	// Use this for initialization
	void OnEnable()
	{
		num.text = count + "";
	}

    public void add()
    {
        count++;
        num.text = count + "";
    }

    public void Reduce()
    {
        count--;
        if (count < 1)
        {
            count = 1;
        }
        num.text = count + "";
    }
}
