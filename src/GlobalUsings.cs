global using Events;
global using Gameplay;
global using Was_Properties;
