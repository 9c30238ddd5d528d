/*
 * Static array helpers used during spawn setup: in-place shuffles, an expander that turns counts
 * per index into a list of indexes, a splitter of a total into group sizes, and in-place reversal.
 * The object[] and int[] versions run the same steps.
 */
using UnityEngine;

[System.Serializable]
public class ArrayRandomizer : MonoBehaviour{
	
	public static void RandomizeArray(object[] arr){
	    for (var i = arr.Length - 1; i > 0; i--) {
	        // Random.Range with integer arguments excludes its upper bound, so r runs from 0 to
	        // i-1.
	        var r = Random.Range(0, i);
	        var tmp = arr[i];
	        arr[i] = arr[r];
	        arr[r] = tmp;
	    }
	}
	
	public static void RandomizeArray(int[] arr){
	    for (var i = arr.Length - 1; i > 0; i--) {
	        var r = Random.Range(0, i);
	        var tmp = arr[i];
	        arr[i] = arr[r];
	        arr[r] = tmp;
	    }
	}
	
	public static int[] IntArrayExpander(int[] arr){
	    int total = 0;
	    for (int i = 0; i < arr.Length; i++) 	total += arr[i];
		int[] tmp = new int[total];
		int cnt=0;
	    for (int i = 0; i < arr.Length; i++) {
	        for(int x=0; x < arr[i]; x++){
	        	tmp[cnt] = i;
	        	cnt++;
	        }
	    }
	    arr = tmp;
	    return arr;
	}
	
	public static int[] IntDistributor(float input, float groups){
		float tmpInput = input;
		float cap = Mathf.Round(input/groups);
		// When rounding gives zero but the input is positive, cap becomes 1 (input/input).
		if(cap <= 0 && tmpInput > cap)	cap = tmpInput/tmpInput;
		int[] tmp = new int[(int)groups];
		for(int i=0; i< groups;i++){
			// Example: input 10 over 3 groups gives a cap of 3, so the groups get 3 and 3, and the
			// last group takes the remaining 4.
			if(tmpInput < cap || i == groups-1){
				tmp[i] = (int)tmpInput;
			}else{
				tmp[i] = (int)cap;
				tmpInput-=cap;
			}
		}
		
		return tmp;
	}
	
	public static void ReverseOrder(object[] arr){
		int tmpCount = 0;
		// Swaps from both ends toward the middle; the middle element of an odd-length array stays
		// where it is.
		for(var i = arr.Length-1; i > tmpCount;i--){
			var tmp = arr[i];
			arr[i] = arr[tmpCount];
			arr[tmpCount] = tmp;
			tmpCount++;
		}
	}
	
	public static void ReverseOrder(int[] arr){
		int tmpCount = 0;
		for(var i = arr.Length-1; i > tmpCount;i--){
			int tmp;
			tmp = arr[i];
			arr[i] = arr[tmpCount];
			arr[tmpCount] = tmp;
			tmpCount++;
		}
	}
}
