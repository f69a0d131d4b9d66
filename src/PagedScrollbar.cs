/*
 * Shows a row of page dots, one per step, and lights the dot nearest the current 0–1 value.
 * Setting numberOfSteps replaces the dots with fresh copies of blobPrefab, tints them with a GM
 * theme colour and lights the first one. Setting value then rounds the value to a dot index, turns
 * that dot on and turns the previously lit dot off. previousChildNum is the state shared by the
 * two setters.
 */
using UnityEngine;
using UnityEngine.UI;

public class PagedScrollbar : MonoBehaviour
{
	private int previousChildNum;
	
	public GameObject blobPrefab;
	public bool isPackBlob = false;
	
	private GameObject blobOn;
	
	private int m_Steps;
	
	private float m_Value;
	
	private float stepSize = 1f;
	private float m_Size = 1f;
	
	public int numberOfSteps{		
		get{
			return m_Steps;
		}		
		set {
			m_Steps = value;
			// With 5 steps, stepSize is 0.25, so a value of 0.6 selects index RoundToInt(2.4) = 2,
			// the third dot.
			stepSize = 1f / (m_Steps -1);
			
			foreach (Transform child in this.transform) {
		        Destroy(child.gameObject);
		    }
			
			Color bgColor = (isPackBlob)?GM.instance.getPackTheme(GM.themeColours.ButtonBackground):
				GM.instance.getGameTheme(GM.themeColours.Secondary);
			
			if (blobPrefab)
			{
				for (int count = 0; count < value; ++count)
				{
					var obj = Instantiate<GameObject>(blobPrefab);
					obj.name = "Blob " + (count);
					obj.transform.SetParent(transform);
					obj.transform.localScale = Vector3.one;
					
					BlobContents bc = obj.GetComponent<BlobContents>();
					bc.blobOffImage.color = bgColor;
					bc.blobOnImage.color = bgColor;
					
					if(count==0){
						bc.blobOn.SetActive(true);
						previousChildNum = 0;
					}
				}
			}
		}
	}
	
	public float size
	{
		get { return m_Size; }
		set { m_Size = value; }
	}
	
	/// <summary>
	/// The current value of the scrollbar, from 0-1.
	/// </summary>
	
	public float value
	{
		get { return m_Value; }
		set
		{
			int newNum = Mathf.RoundToInt(value/stepSize);

			// If the index falls outside the dots, or a layout rebuild is running, the dots stay
			// as they are, but m_Value is still stored below.
			if(newNum >=0 && newNum < transform.childCount && !CanvasUpdateRegistry.IsRebuildingLayout()){
				//Set CURRENT & PREVIOUS selected dots
				Transform newOne = transform.GetChild(newNum);
				BlobContents blobContNew = newOne.GetComponent<BlobContents>();
				blobContNew.blobOn.SetActive(true);
				
				if(newNum != previousChildNum){
					Transform previousOne = transform.GetChild(previousChildNum);
					BlobContents blobContPrev = previousOne.GetComponent<BlobContents>();
					blobContPrev.blobOn.SetActive(false);
				}
				
				previousChildNum = newNum;					
			}
			
			m_Value = value;
		}
	}
}
