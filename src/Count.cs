/*
 * Keeps a quantity of at least 1 shown in an InputField, raised by add and lowered by Reduce;
 * typed text never changes the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Count : MonoBehaviour
{
  
    public InputField num;

    int n = 1;

	// Use this for initialization
	void OnEnable()
	{
		num.text = n + "";
	}

    public void add()
    {
        n++;
        num.text = n + "";
    }

    public void Reduce()
    {
        n--;
        if (n < 1)
        {
            n = 1;
        }
        num.text = n + "";
    }
}
