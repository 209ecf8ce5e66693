/*
 * Sends the name typed by the player to the server, stores the response and moves to the main
 * menu. An empty field shows an error box and sends nothing.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using Velrono.Unity.Utils;

namespace Zalriro {
	public class NameEntry : Velrono.Unity.MyMonoBehaviour {

		[SerializeField] private Button NameInputOk;
		[SerializeField] private InputField NameInputField;

		void Start()
		{
			NameInputOk.OnClickAsObservable().Subscribe( _ => changeName() ).AddTo( this );
		}
		void changeName()
		{
			if ( NameInputField.text == string.Empty ) {
				MessageBox.Instance.show( "エラー", "使用できない名前です" );
			} else {
				NowLoading.Instance.show();
				// The OK button stays disabled while the request runs so a second tap cannot send
				// again; an error enables it once more.
				NameInputOk.enabled = false;

				WebAPI.editUserName( NameInputField.text )
					.Subscribe( response => {
						gv.Instance.editUserName( response );
						NowLoading.Instance.hide();
						SceneCoordinator.Instance.toMainMenu();
					}, ( Exception e ) => {
						NameInputOk.enabled = true;
						ErrorHelper.defaultError( e );
					} )
					.AddTo( this );
			}
		}
	}
}
