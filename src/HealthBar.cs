/*
 * Shows the first count objects in points and hides the rest, skipping the loop when count equals
 * the last value shown.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    public GameObject[] points;

    int currentVisibleHearts { get; set; }

    public void ShowHearts(int count)
    {
        if (currentVisibleHearts != count)
        {
            currentVisibleHearts = count;

            // With 5 points and count 3, entries 0 to 2 show and 3 to 4 hide.
            for (int i = 1; i < points.Length + 1; i++)
            {
                if (i > count)
                {
                    points[i - 1].SetActive(false);
                }
                else
                {
                    points[i - 1].SetActive(true);
                }
            }
        }
    }
}
