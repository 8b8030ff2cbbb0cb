/*
 * A popup reused for each message. Setup fills the texts, picks the image by sprite name, stores
 * both callbacks and shows the view. Each button hides the popup before running its callback, so a
 * callback can open it again with new content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupView : ViewScript {
	public static PopupView instance;

	public Text titleLabel;
	public Text descriptionLabel;
	public Text okLabel;
	public Text cancelLabel;
	public Image image;
	public List<Sprite> sprites = new List<Sprite>();

	Action okAction;
	Action cancelAction;

	public override void Awake () {
		instance = this;
		base.Awake();
	}

	public void Setup (string title, string description, string okText, string cancelText, Action okAction, Action cancelAction, string imageName) {
		titleLabel.text = title;
		descriptionLabel.text = description;
		okLabel.text = okText;
		cancelLabel.text = cancelText;
		image.sprite = sprites.Find(s => s.name == imageName);
		this.okAction = okAction;
		this.cancelAction = cancelAction;
		Show();
	}

	public void OkButtonTapped () {
		Hide();
		if (okAction != null) {
			okAction();
		}
	}

	public void CancelButtonTapped () {
		Hide();
		if (cancelAction != null) {
			cancelAction();
		}
	}
}
