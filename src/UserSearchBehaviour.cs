/*
 * Drives a paged user search screen: the name set through SetName is sent with the current page
 * index to the backend, and the reply's user list and page count rebuild a grid of item objects.
 * Search and the page buttons issue requests; OnSearchUsersDone stores the results, then
 * RefreshUsers clears the grid, updates the page label and creates one item per user. Disabling
 * the object clears the input, the list and the grid.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserSearchBehaviour : MonoBehaviour
{
    [SerializeField]
    private RectTransform gridRectTrans = null;
    [SerializeField]
    private ScrollRect scrollRect = null;
   
    [SerializeField]
    private InputField input = null;
    [SerializeField]
    private Text numPag = null;

    private int currentPage = 0;
    private int maxPage = 0;
    private int currentPageEntries;
    private string mName = string.Empty;
    
    private int mTotalPages = 1;
    private int mPage = 0;
    List<object> mUsersList = new List<object>();

    int NumPag
    {
        // Shows the zero-based page as one-based over maxPage, so page 0 with maxPage 3 reads
        // "1/3".
        set { numPag.text = (value + 1) + "/" + maxPage; }

    }

    private void OnEnable()
    {
        numPag.enabled = false;
    }

    private void OnDisable()
    {
        input.text = string.Empty;
        mUsersList.Clear();
        ClearUsers();
        
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void SetName(string name)
    {
        if (name != mName)
        {
            // A new name restarts from the first page, while the same name keeps the current page.
            currentPage = 0;
        }
        mName = name;
    }

    public void Search()
    {
        if (!string.IsNullOrEmpty(mName))
        {
            BackendRequests.SearchUser(mName, currentPage, OnSearchUsersDone);
        }
    }

    void RefreshUsers()
    {
        ClearUsers();
        NumPag = currentPage;
        AddUsers();
    }

    void ClearUsers()
    {
        foreach (RectTransform child in gridRectTrans)
        {
            Destroy(child.gameObject);
        }
    }

    void AddUser(Dictionary<string, object> userData)
    {
        UserItemBehaviour.InstantiateNew(userData, gridRectTrans);
    }


    void AddUsers()
    {

        for (int i = 0; i < mUsersList.Count; i++)
        {

            // Entries that are not dictionaries become null here and are still passed to AddUser.
            var data = mUsersList[i] as Dictionary<string, object>;
            AddUser(data);
        }
    }

    #region SERVER CALLS


    void OnSearchUsersDone(bool success, object data)
    {
        if (success)
        {
            var dataDictionary = (Dictionary<string, object>)data;
            mUsersList = (List<object>)dataDictionary["users"];
            numPag.enabled = true;
            currentPageEntries = mUsersList.Count;
            maxPage = System.Convert.ToInt32(dataDictionary["maxPage"]);
            // Hides the page label when the reply reports no pages, overriding the line above.
            numPag.enabled = maxPage > 0;
            RefreshUsers();
        }
        else
        {
            var dataDictionary = data as Dictionary<string, object>;

            // Failure data that is not a dictionary arrives here as null.
            ErrorHandler.Instance.ServerError(0, dataDictionary, null, ErrorHandler.auth_type.none);
        }
    }
    #endregion

    public void NextPageButton()
    {
        // Keeps the page index between 0 and maxPage-1, so with maxPage 3, page 2 cannot advance.
        if (currentPage + 1 < maxPage)
        {
            currentPage++;
            Search();
        }
    }

    public void PrevPageButton()
    {
        // Stops at page 0, and a request is sent only after the page changes.
        if (currentPage - 1 >= 0)
        {
            currentPage--;
            Search();
        }
    }

}
