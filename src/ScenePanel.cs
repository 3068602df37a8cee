/*
 * Button handlers that open the ads and identity test scenes by fixed name, or show the Fyber
 * integration test suite.
 */
using FyberPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenePanel : MonoBehaviour
{
    public void LoadAdsManagerTest()
    {
        SceneManager.LoadScene("PriledexAdsTest");
    }

    public void LoadPriledexIdentityTest()
    {
        SceneManager.LoadScene("PriledexIdentityTest");
    }

    public void ShowFyberTest()
    {
        IntegrationAnalyzer.ShowTestSuite();
    }
}
