using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One page dot of a PagedScrollbar; blobOn is lit on the current page.
/// </summary>
public class BlobContents : MonoBehaviour {

	public Image blobOffImage;
	public Image blobOnImage;
	public GameObject blobOn;
}
