/*
 * Runs a resupply panel with three resource sliders for medicine, ammo and repair. Any slider
 * change re-sums the three sliders' costs into the gold label. Adding to cart sends each slider's
 * choice to the buy grid and hides the panel, while either close control just hides it. Show
 * activates the root and then calls Init on each slider.
 */
using Onyx;
using TMPro;

using UnityEngine;

namespace Game.UI
{
	public class UIStoreResupply : MonoBehaviour
	{
		public GameObject Root;

		[SerializeField]
		private UIResourceSlider MedicineSlider;

		[SerializeField]
		private UIResourceSlider AmmoSlider;

		[SerializeField]
		private UIResourceSlider RepairSlider;

		[SerializeField]
		private UIImageButtonRevised ExitButton;

		[SerializeField]
		private UIMultiSpriteImageButton CloseButton;

		[SerializeField]
		private UIMultiSpriteImageButton AddToCartButton;

		[SerializeField]
		private TextMeshPro GoldAmountLabel;

		private void Awake()
		{
			UIEventListener.Get( this.ExitButton.gameObject ).onClick += OnCloseButtonPressed;
			this.CloseButton.onClick += OnCloseButtonPressed;
			this.AddToCartButton.onClick += OnAddToCartButtonPressed;

			MedicineSlider.OnChanged += OnSliderChanged;
			AmmoSlider.OnChanged += OnSliderChanged;
			RepairSlider.OnChanged += OnSliderChanged;

			// The panel starts hidden and appears only once Show is called.
			this.Hide();
		}

		private void OnDestroy()
		{
			// The (bool) checks use Unity's object truthiness, which skips references that are
			// already destroyed during teardown.
			if ( (bool) this.ExitButton )
			{
				UIEventListener.Get( this.ExitButton.gameObject ).onClick -= OnCloseButtonPressed;
			}

			if ( (bool) this.CloseButton )
			{
				this.CloseButton.onClick -= OnCloseButtonPressed;
			}

			if ( (bool) this.AddToCartButton )
			{
				this.AddToCartButton.onClick -= this.OnAddToCartButtonPressed;
			}

			if ( MedicineSlider )
			{
				MedicineSlider.OnChanged -= OnSliderChanged;
			}

			if ( AmmoSlider )
			{
				AmmoSlider.OnChanged -= OnSliderChanged;
			}

			if ( RepairSlider )
			{
				RepairSlider.OnChanged -= OnSliderChanged;
			}
		}

		public void Show()
		{
			this.Root.SetActive( true );

			MedicineSlider.Init();
			AmmoSlider.Init();
			RepairSlider.Init();
		}

		public void Hide()
		{
			this.Root.SetActive( false );
		}

		private void OnSliderChanged( int value )
		{
			// The changed slider's value is ignored, and the total always comes from all three
			// sliders' TotalCost; for example, costs of 10, 25 and 0 show 35.
			int goldSpentTotal = 0;

			goldSpentTotal += MedicineSlider.TotalCost;
			goldSpentTotal += AmmoSlider.TotalCost;
			goldSpentTotal += RepairSlider.TotalCost;

			GoldAmountLabel.text = GuiStringTable.FormatMoneyColored( goldSpentTotal );
		}

		private void OnCloseButtonPressed( GameObject go )
		{
			this.Hide();
		}

		private void OnAddToCartButtonPressed( GameObject go )
		{
			MedicineSlider.SendToBuyGrid();
			AmmoSlider.SendToBuyGrid();
			RepairSlider.SendToBuyGrid();

			this.Hide();
		}
	}
}
