using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Tutorial panel for one level. LevelTutorialPack picks a fixed list of steps. Each tap on the
/// panel advances one step. After the last step the panel destroys itself, may spawn a closing hand
/// and unpauses the game.
/// </summary>
public class Tutorial : MonoBehaviour {

	public GameObject 	TutorialPic1;
	public GameObject 	TutorialPic2;
	public GameObject 	TutorialText;

	private GameFlow 	MainFlow;
//---
	public string 		TutorialRootGroup; 
	/// <summary>
	/// Position in TutorialSequence. It is also the suffix of the localization key, so step N
	/// always reads text "Tutorial_N" from TutorialRootGroup.
	/// </summary>
	private int 		CurrentTutorialIndex;
	/// <summary>
	/// Selects which block in GenerateSpriteIndexes fills the sequence. Each value has its own list
	/// of steps.
	/// </summary>
	public int 			LevelTutorialPack;
	private List<SequenceElement> TutorialSequence = new List<SequenceElement>();
//-----
	private class SequenceElement
	{ 
		/// <summary>
		/// Index passed to GetActiveLeftSprite. Values 1..13 each have their own sprite; any other
		/// value falls back to the first sprite.
		/// </summary>
		private int _LeftPicture;
		/// <summary>
		/// Index passed to GetActiveRightSprite. -1 (or anything outside 0..13) yields null, which
		/// clears the right picture.
		/// </summary>
		private int _RightPicture;

		/// <summary>
		/// Index passed to CreateHand. 0 means this step shows no hand.
		/// </summary>
		private int _GenerateArmIndex;

		public SequenceElement( int LeftPicture_, int RightPicture_, int GenerateArmIndex_ )
		{
			_LeftPicture 	= LeftPicture_;
			_RightPicture 	= RightPicture_;
			_GenerateArmIndex = GenerateArmIndex_;
		}

		//--
		public int LeftPicture
		{
			get{ return _LeftPicture; }
			set{ _LeftPicture = value; }
		}
		//--
		public int RightPicture
		{
			get{ return _RightPicture; }
			set{ _RightPicture = value; }
		}
		//--
		public int GenerateArmIndex
		{
			get{ return _GenerateArmIndex; }
			set{ _GenerateArmIndex = value; }
		}
	}

//-----
	void Start () 
	{
		MainFlow 	= GameObject.Find("GameFlow").GetComponent<GameFlow>();

		// The collider is sized to the panel rect so a tap anywhere on the panel is found by the
		// OverlapPoint test in Update.
		GetComponent<BoxCollider2D>().size = new Vector2( GetComponent<RectTransform>().rect.width , GetComponent<RectTransform>().rect.height );

		CurrentTutorialIndex = 0;

		// The sequence must be filled before SetNewTutorial reads element 0.
		GenerateSpriteIndexes();

		// The group is set before the first LangID so every "Tutorial_N" key resolves inside this
		// level's group.
		TutorialText.GetComponent<LocText>().LangGroup = TutorialRootGroup;

		StartCoroutine( SetNewTutorial() );
	}

//-- Тут мы создаем список последовательности для конкретного набора туториала (И указываем какие картинки показывать)
	private void GenerateSpriteIndexes()
	{
		// Clearing keeps the list to exactly one pack's steps if this is ever called again.
		TutorialSequence.Clear();

		//--- Обычный уровень
		if( LevelTutorialPack == 0 )
		{	
			//-- Картинка игры (Тап по игровому полю)
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );

			//-- Картинка главного героя (Цветные квадраты , Тап по своему цвету , Анимации квадратов)
			TutorialSequence.Add( new SequenceElement(3 , 0 , 0) );

			//-- Появляется макет ( Признак окончания кампании ) (Развернутый круг , Двойной тап по нему) - Создаем последний макет
			TutorialSequence.Add( new SequenceElement(4 , 0 , 1) );

			//-- Анимация закрытия макета
			TutorialSequence.Add( new SequenceElement(3 , -1 , 2) );

			//-- Сверху изображение крестика ( Макет закрылся на крестик ) , Первый тап (НЕ отправляем индекс)
			TutorialSequence.Add( new SequenceElement(5 , -1 , 1) );

			//-- Обычная анимация окончания (НЕ отправляем индекс)
			TutorialSequence.Add( new SequenceElement(3 , -1 , 3) );

			//-- Теперь анимация на которой показывается что герой отправляется в макет (НЕ отправляем индекс)
			TutorialSequence.Add( new SequenceElement(3 , -1 , 8) );

			//-- Обычная анимация окончания (НЕ отправляем индекс)
			TutorialSequence.Add( new SequenceElement(3 , -1 , 4) );

			//-- Изображение кнопки продолжить
			TutorialSequence.Add( new SequenceElement(1 , -1 , 0) );


		}

		//--- 2й обычный уровень (Нет тапа по макету)
		if( LevelTutorialPack == 1 )
		{	
			//-- Картинка игры (Тап по игровому полю)
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );

			//-- Картинка обычного выхода из уровня (Круг сжимающийся в точку)
			TutorialSequence.Add( new SequenceElement(6 , -1 , 1) );

			//-- Тоже но с картинкой уточнения (Если макет зеленый значит этот герой выйдет в портал срабатывания)
			TutorialSequence.Add( new SequenceElement(6 , -1 , 1) );

			//-- Реакция макета на выход первого черного героя (Мини макет , падающие квадраты , Квадраты уменьшающиеся)
			TutorialSequence.Add( new SequenceElement(7 , 1 , 0) );

			//-- Реакция на выход 2го героя
			TutorialSequence.Add( new SequenceElement(7 , 3 , 0) );

			//-- Появляется персонаж последний наконец (Пригодится для обжекта с регдоллом)
			TutorialSequence.Add( new SequenceElement(3 , -1 , 5) );

			//-- Картинка кнопки продолжить
			TutorialSequence.Add( new SequenceElement(2 , -1 , 0) );

			//-- Тут уже пропускаем персонажа анимацию и переходим на сам уровень
			TutorialSequence.Add( new SequenceElement(3 , -1 , 6) );

		}

		//--- Обычный уровень с уточнениями. Следим за трапориумом
		if( LevelTutorialPack == 2 )
		{	
			//-- Картинка (Сфера , Шипы в трапорииме , Механическая рука)
			TutorialSequence.Add( new SequenceElement( 7 , -1 , 0) );

			//-- Картинка (Трапорииум)
			TutorialSequence.Add( new SequenceElement( 2 , 2 , 0) );

			//-- Формирующийся макет (Круг запинается об шипы)
			TutorialSequence.Add( new SequenceElement( 8 , 2 , 0) );

			//-- Регдолл от запинывания
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 7) );


			//-- Регдолл продолжение
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 7) );

			//-- Кнопка продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

		}

		//--- Обычный уровень с уточнениями. Следим за телепортом [UP]
		if( LevelTutorialPack == 3 )
		{	
			//-- Картинка игры (Тап по игровому полю)
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );

			//-- Картинка (Круг телепортирует белого героя при выходе в портал) - первый тап
			TutorialSequence.Add( new SequenceElement( 9 , -1 , 0) );

			//-- - - - второй тап
			TutorialSequence.Add( new SequenceElement( 9 , -1 , 0) );

			//-- Кнопка продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Картинка игры (Тап по игровому полю)
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );


		}

		//--- Уровень с уточнением на телепорт [RIGHT]
		if( LevelTutorialPack == 7 )
		{	
			//-- Картинка кнопка продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Телепорт и объяснение
			TutorialSequence.Add( new SequenceElement( 3 , 4 , 0) );

			//-- Реакция регдолла на телепортацию
			TutorialSequence.Add( new SequenceElement( 11 , 4 , 0) );

			//-- Картинка продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );
		}
			//--- Уровень с уточнением на телепорт [LEFT]
		if( LevelTutorialPack == 9 )
		{	
			//-- Картинка кнопка продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Картинка продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );

			//-- Кнопка продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );
		}

			//--- Уровень с уточнением на первый кусок гуи
		if( LevelTutorialPack == 11 )
		{	
			//-- Картинка игры (Сфера , Шипы в трапорииме , Механическая рука)
			TutorialSequence.Add( new SequenceElement( 7 , -1 , 0) );

			//-- Сфера проходит мимо трапориума (БОКС)
			TutorialSequence.Add( new SequenceElement( 11 , 5 , 0) );

			//-- Картинка продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );
		}

			//--- Уровень с уточнением на конец уровня
		if( LevelTutorialPack == 12 )
		{	
			//-- Кнопка продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Квадраты бегут заливая макет (БЕЗ ТАПА)
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Сообщение об окончании уровня
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );
		}

			//--- Уровень с уточнением на зажатый тап (Уточнение теперь 2 одинаковых клипа)
		if( LevelTutorialPack == 13 )
		{	
			//-- Квадраты бегут заливая макет (БЕЗ ТАПА)
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Картинка продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );

			//-- Квадраты бегут заливая макет (БЕЗ ТАПА)
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Квадраты бегут заливая макет (БЕЗ ТАПА)
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Квадраты бегут заливая макет (Появляется рука)
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 9) );

			//-- Квадраты бегут заливая макет (Появляется Север/Юг)
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 10) );

			//-- Кнопка продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );
		}

		//--- Уровень с уточнением на зажатый тап
		if( LevelTutorialPack == 17 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );

			//-- Квадраты из портала
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , 6 , 0) );

			//-- Квадраты из портала
			TutorialSequence.Add( new SequenceElement( 3 , 6 , 0) );

			//-- Квадраты убегают
			TutorialSequence.Add( new SequenceElement( 2 , 6 , 0) );

			//-- Квадраты убегают (+Точка)
			TutorialSequence.Add( new SequenceElement( 3 , 6 , 11) );

			//-- Точка растет
			TutorialSequence.Add( new SequenceElement( 7 , 7 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , 7 , 0) );
		}

		//--- Уровень с одинаковыми квадратами из разных сторон
		if( LevelTutorialPack == 20 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , 8 , 0) );

			//-- Квадраты меняют эмоции
			TutorialSequence.Add( new SequenceElement( 12 , 8 , 0) );

			//-- Квадраты меняют эмоции // Он при домехивании все равно идет сразу от 00 картинки
			TutorialSequence.Add( new SequenceElement( 12 , 8 , 0) );

			//-- Типо способы разрешения конфликта
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );
		}

		//--- Двойной тап
		if( LevelTutorialPack == 22 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );
		}

//-- РАМКИ
		//--- Рамка
		if( LevelTutorialPack == 23 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Сообщение об окончании
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );
		}

//-- HARD
			//--- Hard
		if( LevelTutorialPack == 100 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );


			//-- Появляется жесткий макет
			TutorialSequence.Add( new SequenceElement( 3 , 9 , 12) );

			//-- Сообщение об окончании
			TutorialSequence.Add( new SequenceElement( 1 , 9 , 12) );
		}
			//--- Hard
		if( LevelTutorialPack == 101 )
		{	
			//-- Бегущие квадраты
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Сообщение об окончании
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );
		}

//-- #MULTI
			//--- Multi - первый междуэтажный туториал - кнопка продолжить и сообщение об окончании
		if( LevelTutorialPack == 104 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Первый макет заполняется
			TutorialSequence.Add( new SequenceElement( 8 , 10 , 0) );

			//-- Задние квадраты уходят в тень давая дорогу второму слою
			TutorialSequence.Add( new SequenceElement( 13 , 10 , 0) );

			//-- Сообщение об окончании
			TutorialSequence.Add( new SequenceElement( 1 , 10 , 0) );
		}

		//--- Multi - 2й междуэтажный туториал - кнопка, и кусок процесса
		if( LevelTutorialPack == 105 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Второй макет заполняется (БЕЗ ТАПА)
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Сообщение об окончании
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );
		}

		//--- Multi - 3й междуэтажный туториал - и сообщение об окончании
		if( LevelTutorialPack == 123 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Сообщение об окончании
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );
		}

//-- #Portal Портал
			//--- Portal - первый уровень
		if( LevelTutorialPack == 200 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );

			//-- Картинка героя
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Герои путешествуют в пространстве и въезжают в разные коробки
			TutorialSequence.Add( new SequenceElement( 2 , 11 , 13) );

			//-- Герои путешествуют - тоже
			TutorialSequence.Add( new SequenceElement( 2 , 11 , 13) );

			//-- Сообщение об окончании
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );
		}

		//--- Portal - второй уровень - пока просвет
		if( LevelTutorialPack == 201 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );

			//-- Картинка героя
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

		}
//------------------------
			//--- Portal 
		if( LevelTutorialPack == 202 )
		{	
			//-- Картинка героя
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );
		}

			//--- Portal 
		if( LevelTutorialPack == 203 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Картинка героя
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );
		}

//-- #Stop
			//--- Стоп - обычный уровень
		if( LevelTutorialPack == 300 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );

			//-- Зажат
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 14) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );

		}

		//--- Стоп01 - обычный уровень
		if( LevelTutorialPack == 302 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );
		}

		//--- Стоп02 - обычный уровень
		if( LevelTutorialPack == 303 )
		{	
			//-- Бегут и разгоняются из стопа
			TutorialSequence.Add( new SequenceElement( 2 , 12 , 0) );

			//-- Застывают и еще разгоняются
			TutorialSequence.Add( new SequenceElement( 3 , 12 , 0) );

			//-- В конце выходят и разгоняются
			TutorialSequence.Add( new SequenceElement( 7 , 12 , 0) );

		}

				//--- Стоп03 - обычный уровень
		if( LevelTutorialPack == 304 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

		}
//-----
//-- #TIMER Краски
		//--- Краска - 3 клипа
		if( LevelTutorialPack == 400 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );

			//-- Краска
			TutorialSequence.Add( new SequenceElement( 2 , 13 , 0) );

			//-- Краска
			TutorialSequence.Add( new SequenceElement( 10 , 13 , 0) );

		}

		//---		//--- Краска - 3 клипа
		if( LevelTutorialPack == 402 )
		{	
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );

			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

		}

		//---		//--- Краска Чмоки
		if( LevelTutorialPack == 404 )
		{	
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 2 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

		}

		//---		//--- Краска Чмоки02
		if( LevelTutorialPack == 408 )
		{	
			TutorialSequence.Add( new SequenceElement( 3 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

		}

		//---		//--- Краска - ВНИМАНИЕ 4S до выключения таймера - В ПОРТАЛ
		if( LevelTutorialPack == 415 )
		{	
			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Сообщение об окончании
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );

		}

		//--- Краска - таймер
		if( LevelTutorialPack == 423 )
		{	
			//-- Таймер
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Таймер
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Таймер
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Продолжить
			TutorialSequence.Add( new SequenceElement( 10 , -1 , 0) );

			//-- Сообщение об окончании
			TutorialSequence.Add( new SequenceElement( 1 , -1 , 0) );

		}
	}

//-- Тут получаем UnityEngine.Sprite по индексу спрайта в клипе первой картинки
	private Sprite GetActiveLeftSprite( int Index )
	{
		// Left index n maps straight to Sprite n, so 1 -> Sprite1 and 13 -> Sprite13. Unknown
		// values reuse Sprite1 rather than leaving the picture empty.
		switch( Index )
		{
			case 1:
				return ResourcesCache.TutorialPic1_Sprite1;

			case 2:
				return ResourcesCache.TutorialPic1_Sprite2;

			case 3:
				return ResourcesCache.TutorialPic1_Sprite3;

			case 4:
				return ResourcesCache.TutorialPic1_Sprite4;

			case 5:
				return ResourcesCache.TutorialPic1_Sprite5;

			case 6:
				return ResourcesCache.TutorialPic1_Sprite6;

			case 7:
				return ResourcesCache.TutorialPic1_Sprite7;

			case 8:
				return ResourcesCache.TutorialPic1_Sprite8;

			case 9:
				return ResourcesCache.TutorialPic1_Sprite9;

			case 10:
				return ResourcesCache.TutorialPic1_Sprite10;

			case 11:
				return ResourcesCache.TutorialPic1_Sprite11;

			case 12:
				return ResourcesCache.TutorialPic1_Sprite12;

			case 13:
				return ResourcesCache.TutorialPic1_Sprite13;

			default:
				return ResourcesCache.TutorialPic1_Sprite1;
		}
	}

//--
	private Sprite GetActiveRightSprite( int Index )
	{
		// Right indices are shifted by one against the sprite names, so 0 -> Sprite1 and 13 ->
		// Sprite14. The default null is what hides the picture for -1.
		switch( Index )
		{
			case 0:
				return ResourcesCache.TutorialPic2_Sprite1;

			case 1:
				return ResourcesCache.TutorialPic2_Sprite2;

			case 2:
				return ResourcesCache.TutorialPic2_Sprite3;

			case 3:
				return ResourcesCache.TutorialPic2_Sprite4;

			case 4:
				return ResourcesCache.TutorialPic2_Sprite5;

			case 5:
				return ResourcesCache.TutorialPic2_Sprite6;

			case 6:
				return ResourcesCache.TutorialPic2_Sprite7;

			case 7:
				return ResourcesCache.TutorialPic2_Sprite8;

			case 8:
				return ResourcesCache.TutorialPic2_Sprite9;

			case 9:
				return ResourcesCache.TutorialPic2_Sprite10;

			case 10:
				return ResourcesCache.TutorialPic2_Sprite11;

			case 11:
				return ResourcesCache.TutorialPic2_Sprite12;

			case 12:
				return ResourcesCache.TutorialPic2_Sprite13;

			case 13:
				return ResourcesCache.TutorialPic2_Sprite14;

			default:
				return null;
		}
	}

//--
	private void CreateHand( int Index )
	{
		// Arm indices 1..9 load Hand1..Hand9. Index 10 reuses Hand9 with the "NextClip" animator
		// flag set, so 11..14 load Hand10..Hand13. Any other index creates nothing.
		switch( Index )
		{
			case 1:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand1" , typeof(GameObject)) as GameObject);
				// Passing false keeps the prefab's local layout under the interface canvas instead
				// of preserving its world position.
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;
			case 2:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand2" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;
			case 3:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand3" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;
			case 4:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand4" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;
			case 5:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand5" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;
			case 6:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand6" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;
			case 7:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand7" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;
			case 8:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand8" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;
			case 9:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand9" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;

			case 10:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand9" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				// The flag is set right after spawning, so Hand9 plays its alternate clip for this
				// step.
				MainFlow.TutorialHand.GetComponent<Animator>().SetBool("NextClip" , true);
				break;

			case 11:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand10" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;

			case 12:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand11" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;

			case 13:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand12" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;

			case 14:
				MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/Hand13" , typeof(GameObject)) as GameObject);
				MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
				break;
		}
	}

//--
	IEnumerator SetNewTutorial()
	{
		// The previous step's hand is removed first, so at most one step hand exists at a time.
		if( MainFlow.TutorialHand != null )
		{
			Destroy( MainFlow.TutorialHand );
		}

		// For example, the fourth step (index 3) uses key "Tutorial_3".
		TutorialText.GetComponent<LocText>().LangID = "Tutorial_" + CurrentTutorialIndex;
		TutorialText.GetComponent<LocText>().RefreshText();
		// Alignment runs after the refresh so it lays out the new text, not the previous one.
		TutorialText.GetComponent<MultilineText>().AlignText();

		//-- Левая картинка
		TutorialPic1.GetComponent<SpriteRenderer>().sprite = GetActiveLeftSprite( TutorialSequence[CurrentTutorialIndex].LeftPicture );
		//-- Правая картинка
		TutorialPic2.GetComponent<SpriteRenderer>().sprite = GetActiveRightSprite( TutorialSequence[CurrentTutorialIndex].RightPicture );

		//-- Если нужно генерировать руку то тоже
		if( TutorialSequence[CurrentTutorialIndex].GenerateArmIndex != 0 )
		{
			// The hand is stored in MainFlow.TutorialHand, so the next step or the end of the
			// tutorial can destroy it.
			CreateHand( TutorialSequence[CurrentTutorialIndex].GenerateArmIndex );
		}

		// WaitForSeconds always yields at least one frame. The flag is reset only after the new
		// step's content has been set.
		yield return new WaitForSeconds(0.002f);

		// Clearing the flag lets a later tap set it again to request the next step.
		GetComponent<Animator>().SetBool("NextTutorial" , false);	
	}

//--
	public void NextTutorialClip()
	{
		// The index moves first, so the bound check and the next step's key use the new value.
		CurrentTutorialIndex++;

		if( CurrentTutorialIndex >= TutorialSequence.Count )
		{
			if( MainFlow.TutorialHand != null )
			{
				Destroy( MainFlow.TutorialHand );
			}

			// Destroy takes effect at the end of the frame, so the lines below still run on this
			// component.
			Destroy( gameObject );

		//-- создаем локальный руководитель для закола действия
			CheckTutorialEnd();

			// The game resumes only once the last step has been passed.
			MainFlow.IsPaused = false;
		}
		else
		{
			// Each step is shown by a fresh coroutine run.
			StartCoroutine( SetNewTutorial() );
		}
	}

//--
	public void CheckTutorialEnd()
	{
		//-- Создаем локального руководителя для пальца действий
		//-- TILES (тутор на пальцы)
		if( LevelTutorialPack == 0 )
		{
			// Only packs 0 and 13 get a closing hand; every other pack ends with none.
			MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/ActionHand1" , typeof(GameObject)) as GameObject);
			MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
		}

		//-- HARD
		if( LevelTutorialPack == 13 )
		{
			MainFlow.TutorialHand = Instantiate( Resources.Load("TutorialsHands/ActionHand2" , typeof(GameObject)) as GameObject);
			MainFlow.TutorialHand.transform.SetParent( MainFlow.InterfaceCanvas.transform , false );
		}
	}

//--
	void Update () 
	{
		// One check per press, on the frame the primary button goes down, so a held press advances
		// at most once.
		if( Input.GetMouseButtonDown(0) )
		{
			// Converting through the interface camera puts the point in the same space as the
			// panel collider.
			Vector3 MousePos = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
			Vector2 MousePosition2D = new Vector2( MousePos.x , MousePos.y );

			// OverlapPoint returns a single collider. If another 2D collider covers the same spot
			// it may be returned instead, and the tap is ignored.
			Collider2D collider = Physics2D.OverlapPoint( MousePosition2D );

			if( collider )
			{
				if( collider.GetComponent<Collider2D>().gameObject == gameObject )
				{	
					// This only sets the animator flag. The step itself advances when
					// NextTutorialClip is called.
					GetComponent<Animator>().SetBool("NextTutorial" , true);
				}
			}
		}
	}
}
