using UnityEngine;

public class SocialMediaAndroid : ISocialMedia {
	public SocialMediaAndroid() {
	}
}
