using UnityEngine;
using UnityEngine.UI;

/*
	===========================================================================
	CLASE VisualAchievementProgess
	===========================================================================
	Componente que muestra el progreso de un logro.

	Atributos:
		[SerializeField] UnityEngine.Text currentProgressValueLabel	-> etiqueta de texto que va a contener el valor actual del progreso.
		[SerializeField] UnityEngine.Text maxProgressValueLabel		-> etiqueta de texto que va a contener el valor máximo alcanzable del progreso.
		[SerializeField] UnityEngine.Image progressBar				-> la barra que va a rellenarse.
*/
public class VisualAchievementProgess : MonoBehaviour
{
    #region INSPECTOR VARIABLES
    [SerializeField] private UnityEngine.UI.Text currentProgressValueLabel;
    [SerializeField] private UnityEngine.UI.Text maxProgressValueLabel;
    [SerializeField] private UnityEngine.UI.Image progressBar;
    private bool showRequested;
	#endregion


	#region UNITY CALLBACKS
	// Use this for initialization
    void Awake()
    {
        // Starts hidden; it only becomes visible through Show with progress values.
        if (!showRequested)
            Hide();
    }
    #endregion

	#region PUBLIC METHODS

	/*
	================
	Show(int currentProgress, int maxProgress)
	================
	Muestra el componente con los datos de progreso pasados como parámetros
		currentProgress: valor actual del progreso.
		maxProgress: valor máximo del progreso.
	*/
    public void Show(int currentProgress, int maxProgress)
    {
        showRequested = true;
        gameObject.SetActive(true);

        // The label never goes above the maximum: 12 out of 10 shows "10".
        currentProgressValueLabel.text = (currentProgress < maxProgress) ? currentProgress.ToString() : maxProgress.ToString();

        maxProgressValueLabel.text = maxProgress.ToString();

        // The fill is the raw ratio, e.g. 3 of 4 gives 0.75. Image.fillAmount clamps to 0..1, so
        // 12 of 10 gives a full bar.
        float amount = ((float)currentProgress / (float)maxProgress);
        progressBar.fillAmount = amount;
    }

	/*
	================
	Hide()
	================
	Oculta el componente.
	*/
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
