/*
 * Holds the journal's collectible content in four dictionaries keyed by id: story photos, friends,
 * animal areas, and historical photos split into fragments. ReadXml fills them from the journal
 * XML settings asset, including each item's starting unlocked flag. ApplyProgress and
 * ApplyAreaProgress then mark saved ids as unlocked. The Unlock methods flip single items during
 * play and save all progress after each call. Fragments still locked are kept in a pool built on
 * first use, from which one is drawn at random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Core;
using System.IO;
using System.Xml;

public class JournalController
{
    private const string XML_NAME = "journal";
    /// <summary>
    /// Null until GetRandomPhotoFragment first needs it, then built once from the unlocked flags at
    /// that moment. After that, only UnlockPhotoFragment removes entries from it.
    /// </summary>
    private List<PhotoFragment> _lockedFragments;
    private Dictionary<string, HistoricalPhoto> _historicalPhotos = new Dictionary<string, HistoricalPhoto>();
    private Dictionary<string, JournalFriend> _friends = new Dictionary<string, JournalFriend>();
    private Dictionary<string, JournalAnimalArea> _animalAreas = new Dictionary<string, JournalAnimalArea>();
    private Dictionary<string, StoryPhoto> _storyPhotos = new Dictionary<string, StoryPhoto>();

    public IEnumerable<HistoricalPhoto> GetAllHistoricalPhotos()
    {
        // Values is a live view of the dictionary, so callers see later changes rather than a
        // snapshot; the same holds for the other getters.
        return _historicalPhotos.Values;
    }

    public IEnumerable<JournalFriend> GetAllJournalFriends()
    {
        return _friends.Values;
    }

    public IEnumerable<JournalAnimalArea> GetAllJournalAnimalAreas()
    {
        return _animalAreas.Values;
    }

    public IEnumerable<StoryPhoto> GetAllStoryPhotos()
    {
        return _storyPhotos.Values;
    }

    public IEnumerable<StoryPhoto> GetUnlockedStoryPhotos()
    {
        // Filtered lazily: the Unlocked check runs when the result is enumerated, not when this
        // method is called.
        return _storyPhotos.Values.Where(x => x.Unlocked);
    }

    public void UnlockPhotoFragments(IEnumerable<PhotoFragment> photoFragments)
    {
        foreach (PhotoFragment photoFragment in photoFragments)
        {
            UnlockPhotoFragment(photoFragment);
        }
    }

    public PhotoFragment GetRandomPhotoFragment()
    {
        if (_lockedFragments == null)
        {
            InitLockedFragmentsPool();
        }

        int lockedFragmentsCount = _lockedFragments.Count;
        // Null tells the caller that no locked fragment is left.
        if (lockedFragmentsCount <= 0)
            return null;

        // Integer Random.Range excludes the upper bound, so with 5 locked fragments rnd is 0 to 4.
        // The fragment isn't removed here; it stays eligible until UnlockPhotoFragment is called
        // on it.
        int rnd = UnityEngine.Random.Range(0, lockedFragmentsCount);

        return _lockedFragments[rnd];
    }

    private void InitLockedFragmentsPool()
    {
        _lockedFragments = new List<PhotoFragment>();

        foreach (HistoricalPhoto historicalPhoto in _historicalPhotos.Values)
        {
            foreach (PhotoFragment photoFragment in historicalPhoto.fragments)
            {
                if (!photoFragment.Unlocked)
                {
                    _lockedFragments.Add(photoFragment);
                }
            }
        }
    }

    /// <summary>
    /// The pool is not built here; if it does not exist yet, it will leave this fragment out when
    /// built. Every call saves all progress, so unlocking a batch saves once per fragment.
    /// </summary>
    public void UnlockPhotoFragment(PhotoFragment photoFragment)
    {
        photoFragment.Unlocked = true;

        _lockedFragments?.Remove(photoFragment);

        MonoSingleton<StorageController>.Instance.SaveAll();
    }

    public void UnlockJournalFriend(string id)
    {
        // An unknown id changes nothing, but SaveAll still runs. The same holds for the other
        // Unlock methods.
        if (_friends.TryGetValue(id, out JournalFriend friend))
        {
            friend.Unlocked = true;
        }

        MonoSingleton<StorageController>.Instance.SaveAll();
    }

    public void UnlockStoryPhoto(string id)
    {
        if (_storyPhotos.TryGetValue(id, out StoryPhoto photo))
        {
            photo.Unlocked = true;
        }

        MonoSingleton<StorageController>.Instance.SaveAll();
    }

    public void UnlockAnimalArea(string id)
    {
        if (_animalAreas.TryGetValue(id, out JournalAnimalArea area))
        {
            area.Unlocked = true;
        }

        MonoSingleton<StorageController>.Instance.SaveAll();
    }

    public bool ReadXml()
    {
        // Returns false when the asset is missing or parsing throws. In the throw case, sections
        // read before the error keep what they parsed.
        TextAsset textAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, XML_NAME);
        if (!textAsset)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode2) Debug.Log("Problem loading journal XML");
            return false;
        }

        MemoryStream stream = new MemoryStream(textAsset.bytes);
        XmlReader reader = XmlReader.Create(stream);
        try
        {
            // MoveToContent lands on the root element and the first Read moves past it, so only
            // elements inside the root are matched below.
            reader.MoveToContent();
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;

                switch (reader.Name)
                {
                    case "story":
                        {
                            // Each section is read through its own subtree reader, so the photo
                            // elements of story and of historicalphotos stay with their own
                            // section.
                            XmlReader storyPhotoReader = reader.ReadSubtree();
                            storyPhotoReader.MoveToContent();
                            
                            // Each section clears its dictionary first, so a second ReadXml or a
                            // repeated section replaces entries instead of merging them.
                            _storyPhotos.Clear();

                            while (storyPhotoReader.ReadToFollowing("photo"))
                            {
                                StoryPhoto photo = new StoryPhoto();
                                photo.Id = storyPhotoReader.GetAttribute("id");
                                // A missing attribute reads as null, which Convert.ToBoolean turns
                                // into false and Convert.ToInt32 into 0. Any other text that isn't
                                // a valid boolean or integer throws FormatException and ends the
                                // whole read in the catch below.
                                photo.Unlocked = Convert.ToBoolean(storyPhotoReader.GetAttribute("unlocked"));
                                photo.TextKey = storyPhotoReader.GetAttribute("textkey");
                                // With a repeated id, the first entry wins and later ones are
                                // dropped.
                                if (!_storyPhotos.ContainsKey(photo.Id))
                                {
                                    _storyPhotos.Add(photo.Id, photo);
                                }
                            }

                            break;
                        }
                    case "friends":
                        {
                            XmlReader friendsReader = reader.ReadSubtree();
                            friendsReader.MoveToContent();

                            _friends.Clear();

                            while (friendsReader.ReadToFollowing("photo"))
                            {
                                JournalFriend friend = new JournalFriend();
                                friend.Id = friendsReader.GetAttribute("id");
                                friend.Unlocked = Convert.ToBoolean(friendsReader.GetAttribute("unlocked"));
                                friend.LockedSprite = friendsReader.GetAttribute("lockedsprite");
                                friend.UnlockedSprite = friendsReader.GetAttribute("unlockedsprite");

                                if (!_friends.ContainsKey(friend.Id))
                                {
                                    _friends.Add(friend.Id, friend);
                                }
                            }

                            break;
                        }
                    case "animalareas":
                        {
                            XmlReader areasReader = reader.ReadSubtree();
                            areasReader.MoveToContent();

                            _animalAreas.Clear();

                            while (areasReader.ReadToFollowing("area"))
                            {
                                JournalAnimalArea animalArea = new JournalAnimalArea();
                                animalArea.Id = areasReader.GetAttribute("id");
                                animalArea.MaxLevels = Convert.ToInt32(areasReader.GetAttribute("maxlevels"));
                                animalArea.Unlocked = Convert.ToBoolean(areasReader.GetAttribute("unlocked"));
                                animalArea.LockedSprite = areasReader.GetAttribute("lockedsprite");
                                animalArea.UnlockedSprite = areasReader.GetAttribute("unlockedsprite");

                                if (!_animalAreas.ContainsKey(animalArea.Id))
                                {
                                    _animalAreas.Add(animalArea.Id, animalArea);
                                }
                            }

                            break;
                        }
                    case "historicalphotos":
                        {
                            XmlReader photosReader = reader.ReadSubtree();
                            photosReader.MoveToContent();

                            _historicalPhotos.Clear();

                            while (photosReader.ReadToFollowing("photo"))
                            {
                                HistoricalPhoto photo = new HistoricalPhoto();
                                photo.Id = photosReader.GetAttribute("id");
                                // Fragments are read from this photo's own subtree, so each
                                // fragment belongs to the photo element that encloses it and
                                // carries that photo's id back through HistoricalPhotoId.
                                XmlReader XMLfragmentsReader = photosReader.ReadSubtree();
                                while (XMLfragmentsReader.ReadToFollowing("fragment"))
                                {
                                    PhotoFragment fragment = new PhotoFragment();
                                    fragment.Id = XMLfragmentsReader.GetAttribute("id");
                                    fragment.SpriteName = XMLfragmentsReader.GetAttribute("spritename");
                                    FragmentSize size = new FragmentSize();
                                    size.Width = Convert.ToInt32(XMLfragmentsReader.GetAttribute("width"));
                                    size.Height = Convert.ToInt32(XMLfragmentsReader.GetAttribute("height"));
                                    fragment.Size = size;
                                    fragment.PointX = Convert.ToInt32(XMLfragmentsReader.GetAttribute("pointx"));
                                    fragment.PointY = Convert.ToInt32(XMLfragmentsReader.GetAttribute("pointy"));
                                    fragment.Rotated = Convert.ToBoolean(XMLfragmentsReader.GetAttribute("rotated"));
                                    fragment.Unlocked = Convert.ToBoolean(XMLfragmentsReader.GetAttribute("unlocked"));
                                    fragment.HistoricalPhotoId = photo.Id;
                                    photo.fragments.Add(fragment);
                                }

                                // Duplicate photo ids keep the first photo, and the fragments
                                // parsed for later duplicates are discarded with it.
                                if (!_historicalPhotos.ContainsKey(photo.Id))
                                {
                                    _historicalPhotos.Add(photo.Id, photo);
                                }
                            }

                            break;
                        }
                    default:
                        break;
                }
            }
        } 
        catch (Exception e) 
        { 
            // Only the message is logged; the false return is the caller's sign that the journal
            // did not load.
            Debug.LogError(e.Message);
            return false;
        } 
        finally 
        {
            // Runs on success and failure alike, releasing the reader and the memory stream behind
            // it.
            reader.Close ();
            stream.Close (); 
        }
        
        return true;
    }

    public void ApplyAreaProgress(List<string> areaProgress)
    {
        // Area
        foreach (string area in areaProgress)
        {
            // Only unlocks: ids absent from the loaded areas are skipped, nothing is ever
            // relocked, and nothing is saved here.
            if (_animalAreas.ContainsKey(area))
            {
                _animalAreas[area].Unlocked = true;
            }
        }
    }

    public void ApplyProgress(List<string> storyProgress, List<string> friendsProgress, Dictionary<string, List<string>> historicalProgress)
    {
        // Story
        foreach (string storyPhoto in storyProgress)
        {
            // Needs ReadXml to have run first, since only items already loaded are touched;
            // unknown ids in any list are skipped.
            if (_storyPhotos.ContainsKey(storyPhoto))
            {
                _storyPhotos[storyPhoto].Unlocked = true;
            }
        }

        // Friends
        foreach (string friend in friendsProgress)
        {
            if (_friends.ContainsKey(friend))
            {
                _friends[friend].Unlocked = true;
            }
        }

        // Historical
        foreach (KeyValuePair<string, List<string>> progress in historicalProgress)
        {
            if (_historicalPhotos.ContainsKey(progress.Key))
            {
                // Historical progress is a list of strings per photo id, handed to that photo's
                // own ApplyProgress.
                _historicalPhotos[progress.Key].ApplyProgress(progress.Value);
            }
        }
    }
}
