/*
 * Loads scenes by name, by build index, or relative to an index that Awake takes from the active
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    private int curSceneId;

    public void Awake()
    {
        curSceneId = SceneManager.GetActiveScene().buildIndex;   
    }

    public void LoadByName(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void LoadById(int id)
    {
        SceneManager.LoadScene(id);
    }

    public void LoadByIdOffset(int offset)
    {
        SceneManager.LoadScene(curSceneId + offset);
    }

    public void LoadNextScene()
    {
        // Next and previous also change the stored index, so repeated calls keep stepping through
        // the scenes.
        SceneManager.LoadScene(++curSceneId);
    }


    public void LoadPrevScene()
    {
        SceneManager.LoadScene(--curSceneId);
    }


}
