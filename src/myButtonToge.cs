/*
 * Switches between two tabs, btnDangNhap (state 1) and btnDangKy (state 2), and toggles an input
 * between plain and password text. Clicking the tab that is already active calls its LoginControls
 * action. Clicking the other tab moves backgroundActive under it and passes its state to
 * change_type.
 */
using UnityEngine;

public class myButtonToge : MonoBehaviour {
	public UIButton btnDangKy;
	public UIButton btnDangNhap;
	public UISprite backgroundActive;
	public UIInput inputAnhien;
	public UILabel lblAnhien;
	private int OnButtonActive;
	private int anHien;

	// Use this for initialization
	void Start () {
		// Both values start at 1, so the first btnDangNhap click calls login rather than switching
		// tabs.
		anHien = 1;
		OnButtonActive = 1;
	}

	public void changeAnhien()
	{
		if(anHien == 1)
		{
			lblAnhien.text = "Hiện";
			inputAnhien.inputType = UIInput.InputType.Standard;
			// UpdateLabel redraws the shown text with the new input type.
			inputAnhien.UpdateLabel();
			anHien = 2;
		}
		else if(anHien == 2)
		{
			 lblAnhien.text = "Ẩn";
		     inputAnhien.inputType = UIInput.InputType.Password;
		     inputAnhien.UpdateLabel();	
		     anHien = 1;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnClick(GameObject _btn){
		
		if(_btn.name == "btnDangNhap"){
			if(OnButtonActive == 1)
			{
				LoginControls.It.login();
				Debug.Log("Đăng Nhâp");
			}
			else{ OnButtonActive =1;
				backgroundActive.transform.parent = btnDangNhap.transform;
				backgroundActive.transform.localPosition = new Vector3(0,0);
				
				
				
				LoginControls.It.change_type(1);
			}
		}
		else if(_btn.name == "btnDangKy"){
			
			if(OnButtonActive == 2)
			{
				LoginControls.It.regAcount();
				Debug.Log("Đăng Ký");
			}
			else
			{ 		OnButtonActive =2;
					
					backgroundActive.transform.parent = btnDangKy.transform;
				backgroundActive.transform.localPosition = new Vector3(0,0);
					
					LoginControls.It.change_type(2);
				}
			
		}
		else{
			Debug.Log(_btn.name);
		}
	}
}
