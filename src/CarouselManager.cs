/*
 * Cycles a stack of scene layers. Reposition rotates the list so the front layer moves to the
 * back, points each layer's TweenPosition at its next spot and resets it to the start. Play then
 * runs all tweens forward. Both methods use m_isFirst as a one-shot marker for the first item of a
 * loop.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarouselManager : MonoBehaviour
{
    public List<GameObject> sceneLayers;

    private List<TweenPosition> layers;

    private int m_index;

    private bool m_isFirst;

    public void Reposition()
    {
        RotateList();

        // Reset because RotateList leaves it true, so the first layer in the loop gets the move to
        // z 0.
        m_isFirst = false;

        for (int i = 0; i < sceneLayers.Count; i++)
        {
            // The last entry is the layer just rotated off the front: it jumps to y -7.86, z 21
            // and tweens to y -1.3, z 17, while every other layer tweens to its z minus 4.
            if (i == (sceneLayers.Count - 1))
            {
                sceneLayers[i].transform.position = new Vector3(sceneLayers[i].transform.position.x, -7.86f, 21f);

                sceneLayers[i].GetComponent<TweenPosition>().from = sceneLayers[i].transform.position;

                sceneLayers[i].GetComponent<TweenPosition>().to = new Vector3(sceneLayers[i].transform.position.x, -1.3f, 17);
            }
            else
            {
                sceneLayers[i].GetComponent<TweenPosition>().from = sceneLayers[i].transform.position;
                
				sceneLayers[i].GetComponent<TweenPosition>().to = new Vector3(sceneLayers[i].transform.position.x, sceneLayers[i].transform.position.y, sceneLayers[i].transform.position.z - 4f);
            }
            
			if(!m_isFirst)
            {
            	sceneLayers[i].GetComponent<TweenPosition>().from = sceneLayers[i].transform.position;

                sceneLayers[i].GetComponent<TweenPosition>().to = new Vector3(sceneLayers[i].transform.position.x, sceneLayers[i].transform.position.y, 0 );

                m_isFirst = true;
            }

            //fica resetando a posição
            sceneLayers[i].GetComponent<TweenPosition>().ResetToBeginning();
        }
    }

    private void Play()
    {
        foreach (var item in sceneLayers)
        {
            item.GetComponent<TweenPosition>().PlayForward();
        }
    }

  
    /// <summary>
    /// Rotates left by one: [A, B, C] becomes [B, C, A], returning once count reaches Count-2. At
    /// least two layers are needed, or the indexing throws ArgumentOutOfRangeException.
    /// </summary>
    private void RotateList()
    {
        m_isFirst = false;

        int count = 0;

        GameObject lastElement = sceneLayers[0];

        for (int i = 0; i < sceneLayers.Count; i++)
        {
            GameObject item = sceneLayers[i];

			if (!m_isFirst)
			{
				lastElement = item;

				m_isFirst = true;
			}

            sceneLayers[count] = sceneLayers[count + 1];

            if (count == (sceneLayers.Count - 2))
            {
                sceneLayers[count + 1] = lastElement;

                return;
            }

            count++;
        }
    }
}
